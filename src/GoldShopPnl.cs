/*
 * The gold shop. Start publishes the panel as Instance. Open wires the buttons, plays the entry
 * tweens, shows the gold total and fills the item slots from shop config type 2. Close rewinds the
 * tweens for the next open.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoldShopPnl : Pnl
{
    public static GoldShopPnl Instance;
    [SerializeField]
    TweenPosition ColseBtn,GoldIcon;

    [SerializeField]
    TweenPosition GetFreeCubes;
    [SerializeField]
    UILabel goldNum;
    [SerializeField]
    List<ShopItem> shopItems;
    public override void Start()
    {
        // Instance is set only once Start has run.
        Instance = this;
        base.Start();
    }
    public override string GetPnlName()
    {
        return UIPnlName.GoldShopUI.ToString();
    }
    public override void Open()
    {
        base.Open();
        UIEventListener.Get(ColseBtn.gameObject).onClick = OnClickColseBtn;
        UIEventListener.Get(GetFreeCubes.gameObject).onClick = OnClickGetFreeCubesBtn;
        SetGoldNum();
        ColseBtn.PlayForward();
        GetFreeCubes.PlayForward();
        GoldIcon.PlayForward();
        var datas = ConfigMgr.Instance.GetCfgShopByType(2);
        // Slots beyond the config list are hidden. For example, six slots with four entries hide
        // slots 4 and 5.
        for (int i = 0; i < shopItems.Count; i++)
        {
            if (i < datas.Count)
            {

                shopItems[i].SetData(datas[i]);
            }
            else
            {
                shopItems[i].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Public so other code can refresh the gold label after a purchase, for example through
    /// Instance.
    /// </summary>
    public void SetGoldNum()
    {
        goldNum.text = PlayInfo.Instance.GoldNum.ToString();
    }
    public override void Close()
    {
        base.Close();
        // ResetToBeginning rewinds each tween so PlayForward in the next Open replays the
        // slide-in.
        ColseBtn.ResetToBeginning();
        GetFreeCubes.ResetToBeginning();
        GoldIcon.ResetToBeginning();
    }
    void OnClickColseBtn(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        PnlMgr.Instance.Open(UIPnlName.MainUI);
        Close();
    }
    void OnClickGetFreeCubesBtn(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        if (AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO))
        {
            AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);
            // The three balls are added as soon as show is called.
            PlayInfo.Instance.AddBoxNum(3);
            PnlMgr.Instance.Open(UIPnlName.DialogUI, "Ball + 3");
        }
    }
}
