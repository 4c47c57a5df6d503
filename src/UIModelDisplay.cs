/*
 * Holds one offscreen model view: a root with its models, a camera that renders them into a
 * texture, and an optional light. Attach and Detach count the widgets that use the view. The root
 * and camera are active only while at least one widget is attached.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIModelDisplay
{

    public GameObject root;
    public Camera camera;
    public GameObject light;
    public int go_layer;
    public int camera_depth;
    public bool LightState { get; private set; }
    public bool isHaveLight
    {
        get
        {
            return null != light;
        }
    }
    public Dictionary<string, GameObject> modelList = new Dictionary<string, GameObject>();

    /// <summary>
    /// Works as a shift counter: it starts at 1, each Attach shifts it left and each Detach shifts
    /// it right, so 1 means unused; two Attach calls give 4, and one Detach then gives 2, which
    /// still counts as attached.
    /// </summary>
    private int attach = 1;

    #region
    public bool Attached()
    {
        return attach != 1;
    }

    public void Render()
    {
        camera.Render();
    }

    public void Attach()
    {
        attach <<= 1;

        root.SetActive(Attached());
        camera.enabled = Attached();
    }

    public void Detach()
    {
        attach >>= 1;

        root.SetActive(Attached());
        camera.enabled = Attached();
    }

    public void OpenLight()
    {
        if (isHaveLight)
        {
            light.SetActive(true);
            LightState = true;
        }
    }

    public void CloseLight ()
    { 
        if (isHaveLight)
        {
            light.SetActive(false);
            LightState = false;
        }
    }

    #endregion

    #region Clear
    /// <summary>
    /// Models are destroyed before the root that parents them; the camera's RenderTexture is
    /// released with them.
    /// </summary>
    public void Clear()
    {
        foreach (var p in modelList)
        {
            GameObject.Destroy(p.Value);
        }
        GameObject.Destroy(camera.targetTexture);

        GameObject.Destroy(root);
        modelList.Clear();
    }
    #endregion
}
