/*
 * Main shop hub: on Open it slides its buttons in with tweens, shows the gold total, and wires
 * navigation to the gold shop, the other shop, the team panel and the main screen. A nested
 * settings panel toggles music and sound flags stored in PlayerPrefs under keys prefixed with the
 * player name, where -1 means off. Each navigation handler opens its target panel before closing
 * this one. Close rewinds every tween so the next Open plays them again. A free-reward button
 * grants three balls when a rewarded video ad is ready.
 */
using UnityEngine;

public class ShopPnl : Pnl
{
    public TweenPosition ColseBtn;
    public TweenPosition GoldIcon;
    public TweenPosition SettingBtn;
    public TweenPosition GoldShopBtn;
    public TweenPosition GetFreeCubes;
    public TweenPosition BuZhenBtn;
    public TweenPosition OtherShopBtn;
    public UILabel goldNum;

    #region 设置

    [SerializeField]
    private UIPanel settingPnl;
    [SerializeField]
    private GameObject musicOffBtn;
    [SerializeField]
    private GameObject musicNoBtn;
    [SerializeField]
    private GameObject soundsOffBtn;
    [SerializeField]
    private GameObject soundsNoBtn;
    [SerializeField]
    private GameObject setttingOkBtn;

    /// <summary>
    /// Shows each on/off button pair from the stored flag and rebinds its click handlers. It runs
    /// on every Open; because onClick is assigned with =, the new handlers replace the earlier ones
    /// instead of stacking.
    /// </summary>
    void SettingBtnClickEvent()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so a player with no saved choice counts
        // as on; only -1 counts as off. Because the key includes PlayName, renaming the player in
        // SkinInfoPnl reads a different flag that may not be set yet.
        var Music = PlayerPrefs.GetInt(PlayInfo.Instance.PlayName + "_music");
        if (Music == -1)
        {
            // The Off button is visible while music is on; clicking it turns music off and swaps
            // in the No button.
            musicOffBtn.SetActive(false);
            musicNoBtn.SetActive(true);
        }
        else
        {
            musicOffBtn.SetActive(true);
            musicNoBtn.SetActive(false);
        }

        var Sounds = PlayerPrefs.GetInt(PlayInfo.Instance.PlayName + "_sounds");
        if (Sounds == -1)
        {
            soundsOffBtn.SetActive(false);
            soundsNoBtn.SetActive(true);
        }
        else
        {
            soundsOffBtn.SetActive(true);
            soundsNoBtn.SetActive(false);
        }

        // Clicks are bound to the child named "Lable", so the prefab must keep that exact name or
        // FindChild returns null and this line throws.
        UIEventListener.Get(musicOffBtn.transform.FindChild("Lable").gameObject).onClick = (GameObject go) => 
        {
            musicOffBtn.SetActive(false);
            musicNoBtn.SetActive(true);
            PlayerPrefs.SetInt(PlayInfo.Instance.PlayName + "_music", -1);
            SoundMgr.Instance.PlayBtnSound();
            SoundMgr.Instance.PlayLocalMainSound();
        };
        UIEventListener.Get(musicNoBtn.transform.FindChild("Lable").gameObject).onClick = (GameObject go) =>
        {
            musicOffBtn.SetActive(true);
            musicNoBtn.SetActive(false);
            PlayerPrefs.SetInt(PlayInfo.Instance.PlayName + "_music", 1);
            SoundMgr.Instance.PlayBtnSound();
            SoundMgr.Instance.PlayLocalMainSound();
        };

        UIEventListener.Get(soundsOffBtn.transform.FindChild("Lable").gameObject).onClick = (GameObject go) =>
        {
            soundsOffBtn.SetActive(false);
            soundsNoBtn.SetActive(true);
            // Sound toggles only store the flag and play the click; unlike the music toggles they
            // do not call PlayLocalMainSound.
            PlayerPrefs.SetInt(PlayInfo.Instance.PlayName + "_sounds", -1);
            SoundMgr.Instance.PlayBtnSound();
        };
        UIEventListener.Get(soundsNoBtn.transform.FindChild("Lable").gameObject).onClick = (GameObject go) =>
        {
            soundsNoBtn.SetActive(false);
            soundsOffBtn.SetActive(true);
            PlayerPrefs.SetInt(PlayInfo.Instance.PlayName + "_sounds", 1);
            SoundMgr.Instance.PlayBtnSound();
        };
        UIEventListener.Get(setttingOkBtn).onClick = (GameObject go) =>
        {
            SoundMgr.Instance.PlayBtnSound();
            settingPnl.gameObject.SetActive(false);
        };
    }

    #endregion

    public override string GetPnlName()
    {
        return UIPnlName.ShopUI.ToString();
    }
    public override void Open()
    {
        base.Open();
        // The settings panel sits one depth above this panel so it draws over it, and it stays
        // hidden until the settings button is pressed.
        settingPnl.depth = base.GetComponent<UIPanel>().depth + 1;
        settingPnl.gameObject.SetActive(false);
        SettingBtnClickEvent();
        UIEventListener.Get(ColseBtn.gameObject).onClick = OnClickColseBtn;
        UIEventListener.Get(SettingBtn.gameObject).onClick = OnClickSettingBtn;
        UIEventListener.Get(GoldShopBtn.gameObject).onClick = OnClickGoldShopBtn;
        UIEventListener.Get(GetFreeCubes.gameObject).onClick = OnClickGetFreeCubesBtn;
        UIEventListener.Get(BuZhenBtn.gameObject).onClick = OnClickBuZhenBtn;
        UIEventListener.Get(OtherShopBtn.gameObject).onClick = OnClickOtherShopBtn;

        // The gold label is read once per Open; ShopItem purchases refresh the gold and other shop
        // panels, not this one.
        goldNum.text = PlayInfo.Instance.GoldNum.ToString();
        ColseBtn.PlayForward();
        SettingBtn.PlayForward();
        GoldShopBtn.PlayForward();
        GetFreeCubes.PlayForward();
        BuZhenBtn.PlayForward();
        OtherShopBtn.PlayForward();
        GoldIcon.PlayForward();
    }

    public override void Close()
    {
        // Rewinding the tweens before base.Close lets the next Open replay the slide-in from its
        // start.
        ColseBtn.ResetToBeginning();
        SettingBtn.ResetToBeginning();
        GoldShopBtn.ResetToBeginning();
        GetFreeCubes.ResetToBeginning();
        BuZhenBtn.ResetToBeginning();
        OtherShopBtn.ResetToBeginning();
        GoldIcon.ResetToBeginning();
        base.Close();
    }

    void OnClickColseBtn(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        PnlMgr.Instance.Open(UIPnlName.MainUI);
        Close();
    }

    void OnClickSettingBtn(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        settingPnl.gameObject.SetActive(true);
    }

    void OnClickGoldShopBtn(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        PnlMgr.Instance.Open(UIPnlName.GoldShopUI);
        Close();
    }
    void OnClickGetFreeCubesBtn(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        // As in the gold shop, three balls are granted only when a rewarded video ad is loaded;
        // otherwise the click gives no feedback.
        if (AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO))
        {
            AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);
            // Balls go through AddBoxNum here, while ShopItem adds to boxNum directly.
            PlayInfo.Instance.AddBoxNum(3);
            PnlMgr.Instance.Open(UIPnlName.DialogUI, "Ball + 3");
        }
    }
    void OnClickBuZhenBtn(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        PnlMgr.Instance.Open(UIPnlName.BattleTeamUI);
        Close();
    }
    void OnClickOtherShopBtn(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        // Records ShopUI in PnlMgr.parentUIPnlName before opening OtherShopUI; SpriteInfoPnl's add
        // button does the same with its own name.
        PnlMgr.Instance.parentUIPnlName = UIPnlName.ShopUI;
        PnlMgr.Instance.Open(UIPnlName.OtherShopUI);
        Close();
    }
}
