/*
 * Turns this object toward the world origin every frame and exposes its resulting yaw in degrees
 * as Angle.
 */
using UnityEngine;

public class PointerBox:MonoBehaviour{

    public static PointerBox Instance;

    public float Angle
    {
        get
        {
            return transform.rotation.eulerAngles.y;
        }
    }

  void Start()
    {
        Instance = this;
    }

  void Update()
  {
      transform.LookAt(Vector3.zero);
  }
}
