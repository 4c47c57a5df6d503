/*
 * The entry tap screen. It routes to renaming when no name is set, to skin selection when there is
 * a name but no info, and otherwise to GameMgr.OpenMain.
 */
using UnityEngine;

public class LoadingPnl :Pnl
{
    [SerializeField]
    GameObject clickObj;
    public override string GetPnlName()
    {
        return UIPnlName.LoadingUI.ToString();
    }
    public override void Open()
    {
        base.Open();
        UIEventListener.Get(clickObj).onClick = OnClickBtn;
    }
    void OnClickBtn(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        if (!PlayInfo.Instance.IsName)
        {
            PnlMgr.Instance.Open(UIPnlName.ReNameUI);
            Close();
        }
        else
        {
            if (PlayInfo.Instance.IsInfo)
                GameMgr.Instance.OpenMain(GetPnlName());
            else
            {
                PnlMgr.Instance.Open(UIPnlName.SelectSkinUI);
                Close();
            }
        }
           
    }
}
