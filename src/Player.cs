/*
 * A tappable pickup that grants a lure through a rewarded video ad.
 */
using UnityEngine;

public class Player : Entity
{
    public Player()
    {
    }

    public void Start()
    {
        rayType = RayType.Player;
        Debug.Log("Start AD");
    }


    public override void OnTop()
    {
        if (Vector3.Distance(transform.position, PlayerControl.Instance.follow.transform.position) > 40)
        {
            PnlMgr.Instance.Open(UIPnlName.DialogUI, "Too far");
            return;
        }

        // The lure is added as soon as the ad is shown, without waiting for it to finish. Whether
        // an ad was ready or not, the model is removed once the distance check passes.
        if (AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO))
        {
            AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);
            PlayInfo.Instance.Addlure(1);
            PnlMgr.Instance.Open(UIPnlName.DialogUI, "Lure + 1");
        }
        else
        {
            PnlMgr.Instance.Open(UIPnlName.DialogUI, "Empty Lure Box");
        }
        HerosControl.Instance.RemoveModel(this);
    }
}
