/*
 * Base class for all panels. Open and Close only activate and deactivate the GameObject, and the
 * subclasses override them to wire buttons and clean up.
 */
using UnityEngine;

public class Pnl : MonoBehaviour
{
    public UILayerEnum layer = UILayerEnum.Default;
    public virtual string GetPnlName()
    {
        return string.Empty;
    }
    public virtual void Start()
    {
       
    }
    public virtual void SetData(params object[] data)
    {
       
    }
    public virtual void Open()
    {
        gameObject.SetActive(true);
    }
    public virtual void Close()
    {
        gameObject.SetActive(false);
    }
}
