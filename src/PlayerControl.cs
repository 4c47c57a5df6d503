/*
 * Sets up and steers the player's avatar. Init creates the configured model under the MoveAvatar
 * and wires it into the follow component, the orbit gesture, the hero control and the shared
 * pointer. Each frame, a one-finger drag rotates this object about the world Y axis. A left click
 * that misses the UI layer is cast against the Player layer and calls OnTop on the Entity it hits.
 */
using UnityEngine;

public class PlayerControl : MonoBehaviour
{

    /// <summary>
    /// Set in Start, so it stays null until this component has started.
    /// </summary>
    public static PlayerControl Instance;

    [SerializeField]
    private MoveAvatar moveAvatar;
    [SerializeField]
    private TwoXOrbitGesture twoXOG;
    [SerializeField]
    public Camera mainCamera;

    Vector3 goal;
    public Follow follow;

    bool isStart = false;
    void Start()
    {
        Instance = this;
        isStart = false;
    }

    public void Init()
    {
        GameObject modelObj = CreateModel();
        HerosControl.Instance.Init(modelObj);
        isStart = true;
    }

    /// <summary>
    /// Replaces any earlier model: the old Follow sits on the previous model, so destroying its
    /// GameObject removes that model.
    /// </summary>
    GameObject CreateModel()
    {
        if (follow != null)
            GameObject.Destroy(follow.gameObject);

        GameObject modelObj = GameObject.Instantiate(ConfigMgr.Instance.GetModel(PlayInfo.Instance.modelName));
        modelObj.transform.parent = moveAvatar.transform;
        modelObj.transform.localPosition = Vector3.zero;
        modelObj.transform.localScale = Vector3.one * 10;
        modelObj.name = PlayInfo.Instance.modelName;

        follow = modelObj.AddComponent<Follow>();
        follow.TargetObj = moveAvatar.transform;

        GameObject effectObj = GameObject.Instantiate(AssetsManager.LoadResource<GameObject>("Particles/quan1"));
        effectObj.transform.parent = modelObj.transform;
        effectObj.transform.localPosition = Vector3.zero;
        effectObj.transform.localScale = Vector3.one * 30;
        // The ring effect starts hidden and is shown only after WaitDo's delay of 3 elapses.
        effectObj.SetActive(false);

        moveAvatar.avatarFigure = modelObj;
        twoXOG.target = modelObj.transform;

        GameMgr.Instance.WaitDo(3, () =>
        {
            effectObj.SetActive(true);
        });

        // Reparents the shared pointer to the new model so it moves with it.
        PointerBox.Instance.transform.parent = modelObj.transform;
        return modelObj;
    }

    float horizontalSpeed = 1.0f;
    void Update()
    {
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Moved)
            {
                // rotX turns the pixel drag into degrees of yaw; a 20-pixel drag at speed 1 turns
                // 20 degrees.
                float rotX = horizontalSpeed * touch.deltaPosition.x;
                transform.Rotate(0f, rotX, 0f, Space.World);
            }
        }

        if (Input.GetMouseButtonDown(0)) //左鍵點下
        {
            Ray ray = PnlMgr.Instance.uiCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hitUI;
            // A hit on the UI layer, cast from the UI camera, consumes the click so nothing behind
            // a panel gets picked.
            if (Physics.Raycast(ray, out hitUI, Mathf.Infinity, 1 << LayerMask.NameToLayer("UI")))
            {
                return;
            }

            ray = mainCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity,
                1 << LayerMask.NameToLayer("Player")))
            {
                GameObject temp = hit.collider.gameObject;
                if (temp != null)
                {
                    Entity entity = temp.GetComponent<Entity>();
                    entity.OnTop();
                }
            }
        }
    }
}
