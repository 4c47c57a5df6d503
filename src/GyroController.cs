/*
 * Turns the object with the device gyroscope, relative to the pose it has one second after
 * AttachGyro. OnStart enables the gyro and waits a second while Update already applies the
 * attitude. It then records that rotation as the baseline and runs the optional callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class GyroController : MonoBehaviour
{
    bool gyroActive;//陀螺仪是否可用
    Gyroscope gyro;//陀螺仪

    Vector3 initRotation = Vector3.zero;//设备初始角度

    System.Collections.IEnumerator OnStart(System.Action delayCall = null)
    {
        gyroActive = SystemInfo.supportsGyroscope;
        gyro = Input.gyro;
        gyro.enabled = true;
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
        // Clearing gyroActive first stops Update before it reads the nulled gyroscope.
        gyroActive = false;
        gyro = null;
    }

    void Update()
    {
        if (gyroActive)
        {
            Vector3 target = gyro.attitude.eulerAngles;

            // Negating x and y and pitching 90 degrees maps the attitude to the object's frame.
            // Subtracting the baseline per axis and dropping roll keeps only pitch and yaw.
            transform.eulerAngles = new Vector3(-target.x, -target.y, target.z);

            transform.Rotate(Vector3.right * 90);

            Vector3 t = transform.rotation.eulerAngles - initRotation;

            transform.rotation = Quaternion.Euler(new Vector3(t.x, t.y, 0));
        }
    }
}
