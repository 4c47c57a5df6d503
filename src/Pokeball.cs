using UnityEngine;
using System.Collections;

// The ball in the catch view: press it, release to throw it through the release point. A ball that
// catches nothing comes back after resetTime unless isNotReset.
public class Pokeball : MonoBehaviour
{
    public bool isTouch;
    public bool isNotReset;
    public float resetTime = 2f;

    private Vector3 startPos;
    private Quaternion startRot;
    private Coroutine resetDo;

    public void Init()
    {
        startPos = transform.localPosition;
        startRot = transform.localRotation;
        RigidbodySleep();
    }

    void Update()
    {
        if (Collect.Instance == null)
        {
            return;
        }
        Camera cam = Collect.Instance.gyroCamera;
        // No throw without a ball, nor while a catch holds it.
        if (Input.GetMouseButtonDown(0) && PlayInfo.Instance.boxNum > 0 && !isNotReset)
        {
            // The creature is on layer Ball too, so the nearest hit must be this ball.
            RaycastHit hit;
            if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Ball"))
                && hit.collider.gameObject == gameObject)
            {
                isTouch = true;
            }
        }
        if (Input.GetMouseButtonUp(0) && isTouch)
        {
            isTouch = false;
            Throw(cam.ScreenPointToRay(Input.mousePosition).direction);
        }
    }

    void Throw(Vector3 direction)
    {
        Rigidbody rigid = GetComponent<Rigidbody>();
        rigid.isKinematic = false;
        rigid.useGravity = false;
        rigid.velocity = Vector3.zero;
        rigid.AddForce(direction * Collect.Instance.投球速度);
        Collect.Instance.ThrowBall();
        if (resetDo != null)
        {
            StopCoroutine(resetDo);
        }
        resetDo = StartCoroutine(ResetBall());
    }

    IEnumerator ResetBall()
    {
        yield return new WaitForSeconds(resetTime);
        resetDo = null;
        if (!isNotReset)
        {
            RigidbodySleep();
            transform.localPosition = startPos;
            transform.localRotation = startRot;
            Collect.Instance.Reset();
        }
    }

    public void RigidbodySleep()
    {
        Rigidbody rigid = GetComponent<Rigidbody>();
        rigid.velocity = Vector3.zero;
        rigid.isKinematic = true;
        rigid.Sleep();
    }
}
