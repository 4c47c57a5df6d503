/*
 * A name entry panel. Tapping the input clears its default text and the label. OK saves the
 * label's text as the player name, opens skin selection and closes; exit opens the loading panel.
 */
using UnityEngine;

public class ReNamePnl : Pnl
{
    [SerializeField]
    UILabel text;
    [SerializeField]
    UIButton okbtn;
    [SerializeField]
    UIButton exitbtn;
    [SerializeField]
    UIInput mInput;

    public override void Start()
    {
        base.Start();
    }

    public override string GetPnlName()
    {
        return UIPnlName.ReNameUI.ToString();
    }

    public override void Open()
    {
        base.Open();
        // The handlers are assigned with =, so opening the panel again replaces them instead of
        // adding more.
        UIEventListener.Get(okbtn.gameObject).onClick = OnClickOkBtn;
        UIEventListener.Get(exitbtn.gameObject).onClick = OnClickExitBtn;
        UIEventListener.Get(mInput.gameObject).onClick = OnClickInput;
    }

    public override void SetData(params object[] data)
    {
        base.SetData(data);
    }

    void OnClickInput(GameObject obj)
    {
        mInput.defaultText = string.Empty;
        text.text = string.Empty;
    }

    void OnClickOkBtn(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();

        // An empty label shows a prompt and nothing is saved; the panel stays open so the player
        // can try again.
        if (string.IsNullOrEmpty(text.text))
        {
            PnlMgr.Instance.Open(UIPnlName.DialogUI, "Enter your name");
            return;
        }
        PlayInfo.Instance.SaveName(text.text);
        PnlMgr.Instance.Open(UIPnlName.SelectSkinUI);

        Close();
    }

    void OnClickExitBtn(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        PnlMgr.Instance.Open(UIPnlName.LoadingUI);

        Close();
    }
    public override void Close()
    {
        base.Close();
    }
}
