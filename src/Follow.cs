using UnityEngine;

// Keeps this object on TargetObj.
public class Follow : MonoBehaviour
{
    public Transform TargetObj;

    void LateUpdate()
    {
        if (TargetObj != null)
        {
            transform.position = TargetObj.position;
        }
    }
}
