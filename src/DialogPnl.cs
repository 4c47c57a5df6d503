/*
 * A message popup. SetData sets the text and, when a second element is given, an Action; the
 * button runs that Action once and closes the popup.
 */
using System;
using UnityEngine;

public class DialogPnl : Pnl
{
    [SerializeField]
    private UILabel text;
    [SerializeField]
    private UIButton btn;
    Action call;
    public override void Start()
    {
        base.Start();
    }
    public override void Open()
    {
        base.Open();
        // A z of -2000 places the popup in front of other panels.
        transform.localPosition = new Vector3(0, 0, -2000);
        UIEventListener.Get(btn.gameObject).onClick = OnClickBtn;
    }

    public override string GetPnlName()
    {
        return UIPnlName.DialogUI.ToString();
    }
    public override void Close()
    {
        // Closing goes through PnlMgr with true instead of just deactivating the object.
        PnlMgr.Instance.Close(GetPnlName(), true);
    }
    public override void SetData(params object[] data)
    {
        if (data != null && data.Length > 0)
        {
            text.text = data[0].ToString();
            if (data.Length > 1)
            {
                call = (Action)data[1];
            }
        }
    }
    void OnClickBtn(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        if (call != null)
        {
            call();
            // The Action is cleared after it runs so a later click can't repeat it.
            call = null;
        }
        Close();
    }
}
