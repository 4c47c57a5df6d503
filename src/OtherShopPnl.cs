/*
 * The item shop. It works like the gold shop but fills its slots from config type 1, adds a button
 * that leads to the gold shop, and returns to PnlMgr.parentUIPnlName when closed.
 */
using System.Collections.Generic;
using UnityEngine;

public class OtherShopPnl : Pnl
{
    public static OtherShopPnl Instance;
    [SerializeField]
    TweenPosition ColseBtn, GoldIcon;

    [SerializeField]
    TweenPosition GoldShopBtn, GetFreeCubes;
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
        return UIPnlName.OtherShopUI.ToString();
    }
    public void SetGoldNum()
    {
        goldNum.text = PlayInfo.Instance.GoldNum.ToString();
    }
    public override void Open()
    {
        base.Open();
        UIEventListener.Get(ColseBtn.gameObject).onClick = OnClickColseBtn;
        UIEventListener.Get(GetFreeCubes.gameObject).onClick = OnClickGetFreeCubesBtn;
        UIEventListener.Get(GoldShopBtn.gameObject).onClick = OnClickGoldShopBtn;
        SetGoldNum();
        ColseBtn.PlayForward();
        GetFreeCubes.PlayForward();
        GoldIcon.PlayForward();
        GoldShopBtn.PlayForward();
        var datas = ConfigMgr.Instance.GetCfgShopByType(1);
        // Slots beyond the config list are hidden. For example, five slots with three entries hide
        // slots 3 and 4.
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
    public override void Close()
    {
        base.Close();
        // All four tweens are rewound so the next Open replays the slide-in.
        GoldShopBtn.ResetToBeginning();
        ColseBtn.ResetToBeginning();
        GetFreeCubes.ResetToBeginning();
        GoldIcon.ResetToBeginning();
    }
    void OnClickColseBtn(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        // Closing returns to whichever panel PnlMgr stored as parentUIPnlName, rather than always
        // to MainUI.
        PnlMgr.Instance.Open(PnlMgr.Instance.parentUIPnlName);
        Close();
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
        if (AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO))
        {
            AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);
            // The three balls are added as soon as show is called.
            PlayInfo.Instance.AddBoxNum(3);
            PnlMgr.Instance.Open(UIPnlName.DialogUI, "Ball + 3");
        }
    }
}
