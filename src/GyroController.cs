using System;
using System.Collections;
using UnityEngine;

public class GyroController : MonoBehaviour
{
    bool gyinfo;//陀螺仪是否可用
    Gyroscope go;//陀螺仪

    Vector3 initRotation = Vector3.zero;//设备初始角度

    System.Collections.IEnumerator OnStart(System.Action delayCall = null)
    {
        gyinfo = SystemInfo.supportsGyroscope;
        go = Input.gyro;
        go.enabled = true;
        // The one-second wait gives the gyroscope time to report before the starting angle is
        // taken.
        yield return new WaitForSeconds(1);
        initRotation = transform.rotation.eulerAngles;
        if (delayCall != null)
        {
            delayCall();
        }
    }

    public void AttachGyro(System.Action delayCall = null)
    {
        StartCoroutine(OnStart(delayCall));
    }

    public void DetachGyro()
    {
        initRotation = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        // Clearing gyinfo first stops Update before it reads the nulled gyroscope.
        gyinfo = false;
        go = null;
    }

    void Update()
    {
        if (gyinfo)
        {
            Vector3 target = go.attitude.eulerAngles;

            // Negating x and y converts the device's right-handed attitude into Unity's
            // left-handed space.
            transform.eulerAngles = new Vector3(-target.x, -target.y, target.z);

            transform.Rotate(Vector3.right * 90);

            Vector3 t = transform.rotation.eulerAngles - initRotation;

            // Roll is dropped, so the view never tilts sideways.
            transform.rotation = Quaternion.Euler(new Vector3(t.x, t.y, 0));
        }
    }
}
