/*
 * An NGUI texture widget that shows a model display's render texture. Bind looks up the display by
 * name through UIModelDisplayMgr, which sets mainTexture_ and attaches the display. UnBind
 * detaches it and clears the texture and name.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIFBXDisplaySprite : UITexture
{
    public Texture mainTexture_;
    string typeName = string.Empty;

    public override Texture mainTexture
    {
        get
        {
            return mainTexture_;
        }
    }

    public bool Bind(string t)
    {
        typeName = t;
        return UIModelDisplayMgr.Instance.BindUIFBXSprite(typeName, this);
    }

    public void UnBind()
    {
        UIModelDisplayMgr.Instance.UnbindUIFBXSprite(typeName);
        mainTexture_ = null;
        typeName = string.Empty;
    }

    public void RefreshDrawCall()
    {
        this.gameObject.SetActive(false);
        this.gameObject.SetActive(true);
    }
}
