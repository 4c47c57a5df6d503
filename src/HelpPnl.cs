/*
 * A help popup that sits in front at z -2000 and closes through PnlMgr when its button is pressed.
 */
using UnityEngine;

public class HelpPnl : Pnl
{
    [SerializeField]
    GameObject btn;
    public override void Start()
    {
        base.Start();
    }
    public override void Open()
    {
        base.Open();
        transform.localPosition = new Vector3(0, 0, -2000);
        UIEventListener.Get(btn.gameObject).onClick = (obj) => {
            SoundMgr.Instance.PlayBtnSound();
            Close();
        };
    }

    public override string GetPnlName()
    {
        return UIPnlName.HelpUI.ToString();
    }
    public override void Close()
    {
        PnlMgr.Instance.Close(GetPnlName(), true);
    }
    public override void SetData(params object[] data)
    {
    }
  
}
