// Stand-in for UnityEngine.Camera (Unity engine): projection maths over Screen.width x Screen.height; draws nothing.
namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    // Screen points are pixels from the bottom-left corner; z is the depth along the camera's
    // forward (local +z). The view uses the transform's position and rotation, not its scale.
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, orthographicSize = 5f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
        public bool orthographic, useOcclusionCulling = true;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture;

        public float aspect => (float)Screen.width / Screen.height;

        // Half the view's height and width at depth d.
        void HalfSize(float d, out float hw, out float hh)
        {
            hh = orthographic ? orthographicSize : d * System.MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            hw = hh * aspect;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            HalfSize(l.z, out float hw, out float hh);
            float w = Screen.width * 0.5f, h = Screen.height * 0.5f;
            return new Vector3(w + l.x / hw * w, h + l.y / hh * h, l.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            HalfSize(s.z, out float hw, out float hh);
            float w = Screen.width * 0.5f, h = Screen.height * 0.5f;
            var l = new Vector3((s.x - w) / w * hw, (s.y - h) / h * hh, s.z);
            return transform.position + transform.rotation * l;
        }

        // Starts on the near plane, like Unity's.
        public Ray ScreenPointToRay(Vector3 s)
        {
            Vector3 o = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
            return new Ray(o, orthographic ? transform.rotation * Vector3.forward : o - transform.position);
        }

        public void Render() { }
    }
}
