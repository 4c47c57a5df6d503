/*
 * Drives a camera from the device gyroscope. Start calls AttachGyro and then DetachGyro, so the
 * camera begins at rest with the gyro off until AttachGyro is called again. While enabled, Update
 * first aligns worldObj with the camera's yaw. On one frame it then measures how far the gyro
 * attitude is from looking at zoomObj and turns mModel by that yaw. From then on it copies the
 * corrected attitude to the camera every frame. DetachGyro clears startY and isOffsetMeasured, so
 * the next attach repeats both steps.
 */
using UnityEngine;

public class GyroCamera : MonoBehaviour
{
    private Vector3 angle = Vector3.zero;
    private Vector3 mNormalize = Vector3.zero;
    private Gyroscope gyro;
    private bool gyroSupported;
    private Quaternion rotFix;
    [SerializeField]
    private Transform worldObj;
    private float startY;
    //缩放对象
    [SerializeField]
    public Transform zoomObj;
    //摄像机的父物体
    [SerializeField]
    public GameObject camParent;
    private bool gyroEnabled;
    public GameObject mModel;
    private float angleX;
    private float angleY;
    private Vector3 eulerAngle = Vector3.zero;
    private Vector3 ang = Vector3.zero;
    //是否获取了偏移值
    private bool isOffsetMeasured = false;

    private float z = 0;

    void Start()
    {

        AttachGyro();
        DetachGyro();
    }

    //初始化陀螺仪信息
    public void AttachGyro()
    {
        gyroSupported = SystemInfo.supportsGyroscope;//判断陀螺仪是否可用  
        gyro = Input.gyro;//启用陀螺仪  
        gyro.enabled = true;
        zoomObj.transform.localRotation = Quaternion.Euler(0.0f, 180f, 0.0f);
        // A half-turn about Z; the attitude is multiplied by it everywhere it is read.
        rotFix = new Quaternion(0f, 0f, 1f, 0);
        mNormalize = (gyro.attitude * rotFix).eulerAngles;
        camParent.transform.rotation = Quaternion.Euler(90f, 180f, 0f);
        gyroEnabled = true;
    }

    //关闭陀螺仪功能后将摄像机归位
    public void DetachGyro()
    {
        //将摄像机和缩放对象归位
        gyroEnabled = false;
        isOffsetMeasured = false;
        startY = 0f;
        camParent.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        camParent.transform.localPosition = new Vector3(0f, 0f, -10);
        zoomObj.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        zoomObj.transform.localPosition = new Vector3(0f, 0f, 0);
        transform.localPosition = new Vector3(0f, 0f, 0);
        transform.localRotation = Quaternion.identity;
        worldObj.transform.localPosition = new Vector3(0f, 0f, 10);
        mModel.transform.localRotation = Quaternion.Euler(0f, 0f, 0);
        worldObj.transform.localRotation = Quaternion.identity;
        angle = Vector3.zero;
    }

    void Update()
    {
        if (!gyroEnabled) { return; }
        if (worldObj == null || zoomObj == null) { return; }
        // startY is zero after DetachGyro; if the camera's yaw is exactly zero, this reset runs
        // again on the next frame.
        if (gyroSupported && startY == 0f) { ResetGyroRotation(); }

        if (!isOffsetMeasured)
        {
            angle = (gyro.attitude * rotFix).eulerAngles;
            transform.LookAt(zoomObj);
            eulerAngle = transform.localRotation.eulerAngles;
            angle = eulerAngle - angle;
            isOffsetMeasured = true;
            angleX = angle.x;
            angleY = Quaternion.Angle(gyro.attitude * rotFix, transform.localRotation);
            angle.x = ParseAngle(angle.x);
            angle.y = ParseAngle(angle.y);
            // The unsigned angle from Quaternion.Angle takes the opposite sign of the wrapped yaw
            // offset, e.g. an offset of 30 gives -angleY.
            angleY = angle.y > 0 ? -angleY : angleY;
            mModel.transform.localRotation = Quaternion.Euler(new Vector3(0, angleY, 0));
            transform.localRotation = Quaternion.identity;
        }
        transform.localRotation = gyro.attitude * rotFix;
    }
    /// <summary>
    /// Wraps an angle into -180..180 with one step, e.g. 270 becomes -90. Differences of two Euler
    /// angles lie within -360..360, so one step is enough.
    /// </summary>
    private float ParseAngle(float angle)
    {
        if (angle > 180f)
        {
            angle = angle - 360;
        }
        else if (angle < -180)
        {
            angle = angle + 360;
        }
        return angle;
    }

    public void ResetGyroRotation()
    {
        zoomObj.localPosition = new Vector3(0f, zoomObj.localPosition.y, 0);
        startY = transform.eulerAngles.y;
        worldObj.rotation = Quaternion.Euler(0.0f, startY, 0.0f);
    }
}
