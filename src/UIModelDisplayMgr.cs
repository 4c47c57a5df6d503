/*
 * A singleton MonoBehaviour, created on first access on a new UI_ModelDisplay object, that owns
 * the model displays by name. CreateUIModelDisplay builds a root and an orthographic camera that
 * renders one layer into a transparent RenderTexture. AttachObject places models under that root
 * on the same layer. Bind and Unbind hand the texture to UIFBXDisplaySprite widgets and toggle the
 * display. Init must be called before displays are created, since it sets the parent root.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIModelDisplayMgr : MonoBehaviour
{
    private GameObject uiModelRoot;
    private static UIModelDisplayMgr _instance = null;
    private Dictionary<string, UIModelDisplay> uiModelList = new Dictionary<string, UIModelDisplay>();

    #region

    static UIModelDisplayMgr() { }

    public static UIModelDisplayMgr Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = new GameObject("UI_ModelDisplay").AddComponent<UIModelDisplayMgr>();
            }
            return _instance;
        }
    }

    #endregion

    public void Init()
    {
        uiModelRoot = gameObject;
        // Keeps the manager, and every display parented under it, alive across scene loads.
        DontDestroyOnLoad(this);
    }

    // bind UIFBXDisplaySprite
    public bool BindUIFBXSprite(string type, UIFBXDisplaySprite sp)
    {
        // An unknown type returns false and leaves the sprite's texture unchanged.
        if (uiModelList.ContainsKey(type))
        {
            sp.mainTexture_ = uiModelList[type].camera.targetTexture;
            uiModelList[type].Attach();

            return true;
        }
        return false;
    }

    public void UnbindUIFBXSprite(string type)
    {
        // The type must already exist; an unknown key throws KeyNotFoundException.
        uiModelList[type].Detach();
    }

    public void SetUIModelDisplay(string type, bool active)
    {
        // Only attached displays are toggled, so this never shows a display that no widget uses.
        if (uiModelList.ContainsKey(type) && uiModelList[type].Attached())
        {
            uiModelList[type].root.SetActive(active);
        }
    }

    public void SetUIModelCameraFOV(string type, float fCameraFOV)
    {
        if (!uiModelList.ContainsKey(type))
        {
            return;
        }
        var pair = uiModelList[type];
        if (pair != null)
        {
            pair.camera.fieldOfView = fCameraFOV;
        }
    }

    public void AttachObject(string type, string id, GameObject obj, Vector3 pos)
    {
        // Models take the root's layer so the camera, whose culling mask holds only that layer,
        // renders them; a repeated id replaces the dictionary entry without destroying the earlier
        // object.
        NGUITools.SetLayer(obj, uiModelList[type].root.layer);
        obj.transform.parent = uiModelList[type].root.transform;
        obj.transform.localPosition = pos;
        obj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));

        if (uiModelList[type].modelList.ContainsKey(id))
            uiModelList[type].modelList[id] = obj;
        else
            uiModelList[type].modelList.Add(id, obj);
    }

    public void CreateUIModelDisplay(string type, int width, int height, int layer, int depth, Vector3 pos)
    {
        // An existing type is kept as it is, and the new size, layer, depth and position are
        // ignored.
        if (uiModelList.ContainsKey(type))
        {
            return;
        }

        UIModelDisplay newUIModelDisplay = new UIModelDisplay();
        newUIModelDisplay.root = new GameObject(string.Format("ModelDisplay_{0}", type));
        newUIModelDisplay.root.transform.parent = uiModelRoot.transform;
        newUIModelDisplay.root.transform.position = pos;
        newUIModelDisplay.root.layer = layer;

        GameObject cam_object = new GameObject("Camera");
        cam_object.transform.parent = newUIModelDisplay.root.transform;

        cam_object.layer = layer;
        newUIModelDisplay.camera = cam_object.AddComponent<Camera>();
        newUIModelDisplay.camera.clearFlags = CameraClearFlags.SolidColor;
        // A clear colour with zero alpha gives the texture a transparent background around the
        // model.
        newUIModelDisplay.camera.backgroundColor = new Color(0, 0, 0, 0);
        newUIModelDisplay.camera.cullingMask = (1 << layer);
        newUIModelDisplay.camera.orthographic = true;
        // An orthographic size of 2 shows 4 world units vertically, whatever the model's distance.
        newUIModelDisplay.camera.orthographicSize = 2f;
        newUIModelDisplay.camera.depth = depth;
        // The camera sits at local z 5, turned 180 degrees to face the root, so a model at the
        // root's origin is 5 units in front and well inside the far plane of 10.
        newUIModelDisplay.camera.farClipPlane = 10.0f;
        newUIModelDisplay.camera.useOcclusionCulling = false;

        newUIModelDisplay.go_layer = layer;
        newUIModelDisplay.camera_depth = depth;
        // The texture uses a 16-bit depth buffer; it is destroyed with the display in
        // UIModelDisplay.Clear.
        newUIModelDisplay.camera.targetTexture = new RenderTexture(width, height, 16);
        // Stays disabled until the first Attach enables it.
        newUIModelDisplay.camera.enabled = false;
        newUIModelDisplay.camera.transform.localPosition = new Vector3(0, 0, 5);
        newUIModelDisplay.camera.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));

        uiModelList.Add(type, newUIModelDisplay);
    }

    public void Clear()
    {
        // Each display destroys its models, texture and root before the map is emptied.
        foreach (var p in uiModelList)
        {
            p.Value.Clear();
        }
        uiModelList.Clear();
    }
}
