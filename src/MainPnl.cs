/*
 * The main map hub. Open wires the buttons, starts GPS, shows the title and monster names and
 * attaches PointerBox to the main camera. Update turns the pointer and refreshes the medal, ball
 * and bait counters every frame. The buttons lead to PVP, the shop, skin info and bait use.
 */
using System;
using UnityEngine;

public class MainPnl : Pnl
{
    [SerializeField]
    GameObject exitBtn;

    [SerializeField]
    UILabel gold;
    [SerializeField]
    UILabel qiu;

    [SerializeField]
    UILabel luretxt;
    [SerializeField]
    GameObject lureBtn;
    [SerializeField]
    GameObject boxBtn;
    [SerializeField]
    GameObject pvpBtn;
    [SerializeField]
    GameObject watchBtn;
    [SerializeField]
    GameObject pointer;
    public override void Start()
    {
        // This override does not call base.Start.
        Debug.Log("ad load");
    }
    public override string GetPnlName()
    {
        return UIPnlName.MainUI.ToString();
    }
    public override void Open()
    {
        base.Open();
        UIEventListener.Get(exitBtn.gameObject).onClick = OnClickExitBtn;
        UIEventListener.Get(lureBtn.gameObject).onClick = OnClicklureBtn;
        UIEventListener.Get(boxBtn.gameObject).onClick = OnClickboxBtn;
        UIEventListener.Get(watchBtn.gameObject).onClick = OnClickwatchBtn;
        UIEventListener.Get(pvpBtn.gameObject).onClick = OnClickpvpBtn;
        SetView();

        GameMgr.Instance.StartGPS();
        TitleManager.Instance.gameObject.SetActive(true);
        // Resetting the local transform after reparenting puts PointerBox exactly at the main
        // camera's origin.
        PointerBox.Instance.transform.parent = PlayerControl.Instance.mainCamera.transform;
        PointerBox.Instance.transform.localPosition = Vector3.zero;
        PointerBox.Instance.transform.localScale = Vector3.one;
        PointerBox.Instance.transform.localRotation = Quaternion.identity;
        PnlMgr.Instance.monsterNamesObj.SetActive(true);
    }
    public override void Close()
    {
        base.Close();
        TitleManager.Instance.gameObject.SetActive(false);
        PnlMgr.Instance.monsterNamesObj.SetActive(false);
    }
    public void Update()
    {
        // The pointer's Z rotation follows PointerBox.Angle.
        pointer.transform.rotation = Quaternion.Euler(0,0,PointerBox.Instance.Angle);
        SetView();
    }
    void SetView()
    {
        gold.text = PlayInfo.Instance.cup.ToString();
        qiu.text = PlayInfo.Instance.boxNum.ToString();
        luretxt.text = PlayInfo.Instance.lure.ToString();
    }
    void OnClickpvpBtn(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        // Checks run in this order: network, at least three team sprites, then at least 10 medals.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            PnlMgr.Instance.Open(UIPnlName.DialogUI, "No network environment");
            return;
        }
        if (PlayInfo.Instance.GetBattleTeamSpriteDatas(true).Count < 3)
        {
            Action call = () =>
            {
                PnlMgr.Instance.Open(UIPnlName.BattleTeamUI);
                Close();
            };
            // The dialog gets an Action, so its OK button opens BattleTeamUI and closes this
            // panel.
            PnlMgr.Instance.Open(UIPnlName.DialogUI, "Caught 3 Dinosaurs first!", call);
           
            return;
        }
        if (PlayInfo.Instance.cup < 10)
        {
            PnlMgr.Instance.Open(UIPnlName.DialogUI, "Medal is not enough, catch dinosaur to win");
            return;
        }
        Close();
        // Entry costs 10 medals; for example, 25 becomes 15.
        PlayInfo.Instance.cup -= 10;
        PnlMgr.Instance.Open(UIPnlName.PvpUI, HerosControl.Instance.GetCfgMonstersByRandom());
    }
    void OnClicklureBtn(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        if (PlayInfo.Instance.lure <= 0)
        {
            PnlMgr.Instance.Open(UIPnlName.DialogUI, "No Bait");
            return;
        }
        // One bait is spent, then HerosControl.CreateAroundSpriteModel is called.
        PlayInfo.Instance.lure -= 1;
        HerosControl.Instance.CreateAroundSpriteModel();

    }
    void OnClickboxBtn(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        PnlMgr.Instance.Open(UIPnlName.ShopUI);
        Close();
    }
    void OnClickwatchBtn(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        // The three balls are granted as soon as show is called.
        if (AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO))
        {
            AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);
            PlayInfo.Instance.AddBoxNum(3);
            PnlMgr.Instance.Open(UIPnlName.DialogUI, "Ball + 3");
        }
    }
    void OnClickExitBtn(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        PnlMgr.Instance.Open(UIPnlName.SkinInfoUI);
        Close();
    }
    public override void SetData(params object[] data)
    {
    }
}
