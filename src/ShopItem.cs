/*
 * One shop entry: SetData takes a CfgShop as its first argument, shows its price and amount, and
 * wires the play button. A click charges gold for type 1 items, then grants playCount of the
 * resource chosen by currencyType. Finally it refreshes the gold labels of whichever of the two
 * shop panels currently exists.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour
{
    [SerializeField]
    private UISprite icon;
    [SerializeField]
    private UILabel mPricetxt;
    [SerializeField]
    private UILabel goldNum;
    [SerializeField]
    private GameObject playBtn;

    public CfgShop cfgShop;

    public void SetData(params object[] datas)
    {
        // datas[0] must be a CfgShop; the cast throws for anything else.
        cfgShop = (CfgShop)datas[0];
        // goldNum may be absent on the prefab; the price label and play button may not.
        if (goldNum != null)
        {
            goldNum.text = cfgShop.playCount.ToString();
        }
        // Type 1 is priced in gold and shows a bare number; other types get a "$" suffix, so a
        // price of 5 shows "5$".
        if (cfgShop.type != 1)
        {
            mPricetxt.text = cfgShop.price + "$";
        }
        else {
            mPricetxt.text = cfgShop.price.ToString();
        }
        UIEventListener.Get(playBtn).onClick = OnClickPlay;
    }

    public void OnClickPlay(GameObject go)
    {
        SoundMgr.Instance.PlayBtnSound();
        if (cfgShop.type == 1)
        {
            if (PlayInfo.Instance.GoldNum < cfgShop.price)
            {
                PnlMgr.Instance.Open(UIPnlName.DialogUI, "Not enough gold，Watch AD to win");
                return;
            }
            // The price is cast to int before it is taken off, and the next line clamps the total
            // at zero.
            PlayInfo.Instance.GoldNum -= (int)cfgShop.price;
            PlayInfo.Instance.GoldNum = PlayInfo.Instance.GoldNum > 0 ? PlayInfo.Instance.GoldNum : 0;
        }
        // Currency 2 adds to yaoshui, 3 to boxNum and 4 to lure; any other value grants nothing.
        switch (cfgShop.currencyType)
        {
            // Currency 1 pays out only if a rewarded video ad is loaded; otherwise nothing happens
            // and no message appears.
            case 1:
                if (AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO))
                {
                    AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);
                    PlayInfo.Instance.GoldNum += cfgShop.playCount;
                    PnlMgr.Instance.Open(UIPnlName.DialogUI, "Win 10 gold");
                }
                break;
            case 2:
                PlayInfo.Instance.yaoshui += cfgShop.playCount;
                PnlMgr.Instance.Open(UIPnlName.DialogUI, "Pay success");
                break;
            case 3:
                PlayInfo.Instance.boxNum += cfgShop.playCount;
                PnlMgr.Instance.Open(UIPnlName.DialogUI, "Pay success");
                break;
            case 4:
                PlayInfo.Instance.lure += cfgShop.playCount;
                PnlMgr.Instance.Open(UIPnlName.DialogUI, "Pay success");
                break;
            default:
                break;
        }
        // Either shop panel can host this item, so each one is refreshed when its Instance is set.
        if (GoldShopPnl.Instance != null)
        {
            GoldShopPnl.Instance.SetGoldNum();
        }
        if (OtherShopPnl.Instance != null)
        {
            OtherShopPnl.Instance.SetGoldNum();
        }
    }
}
