/*
 * Shows a live camera feed on this object's renderer when the app holds webcam permission,
 * preferring the first back-facing device; without permission it hides the object and opens a
 * dialog with a message.
 */
using UnityEngine;

public class WebcamManager : MonoBehaviour {

    private WebCamTexture tex;

    private void Start()
    {
        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            gameObject.SetActive(true);

            tex = new WebCamTexture(1920, 1080);
            int index = 0;
            // If every device faces front, the texture keeps the default device it was created
            // with.
            for (; index < WebCamTexture.devices.Length; index++)
            {
                if (WebCamTexture.devices[index].isFrontFacing == false)
                {
                    tex.deviceName = WebCamTexture.devices[index].name;
                    break;
                }
            }
            Renderer renderer = GetComponent<Renderer>();
            renderer.material.mainTexture = tex;
            tex.Play();
        }
        else
        {
            gameObject.SetActive(false);
            PnlMgr.Instance.Open(UIPnlName.DialogUI, new object[] { "请确认游戏开启了摄像机权限" });
        }
    }

    /// <summary>
    /// Stops capture so the camera is released when the object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (tex != null)
            tex.Stop();
    }
}
