using UnityEngine;

namespace Assets.Helpers
{
    public static class Extensions
    {
        /// <summary>
        /// Return Vector2 (x,z) from a Unity Vector3
        /// </summary>
        public static Vector2 ToVector2xz(this Vector3 v)
        {
            // Drops height to get the ground-plane position, so (3, 1, 4) becomes (3, 4).
            return new Vector2(v.x, v.z);
        }
    }
}
