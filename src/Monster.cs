/*
 * A tappable monster that opens a player-versus-player battle. OnTop checks four things in order:
 * network access, three challenges already used, distance over 40 units from the followed player,
 * and fewer than three team sprites. At the first check that fails it shows a dialog and stops.
 */
using UnityEngine;

public class Monster : Entity
{
    public Vector3 pos = new Vector3(0, 0.26f, 0);
    void Start()
    {
        rayType = RayType.Monster;
    }

    public override void SetData(Config cfg, RayType rType)
    {
        base.SetData(cfg, rType);
    }

    void Update()
    {
    }

    public void OnDestory()
    {
    }

    public override void OnTop()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            PnlMgr.Instance.Open(UIPnlName.DialogUI, "No network environment");
            return;
        }

        if (HerosControl.Instance.challengeTimes >= 3)
        {
            PnlMgr.Instance.Open(UIPnlName.DialogUI, "3 Challenge Times in a day");
            return;
        }

        if (Vector3.Distance(transform.position, PlayerControl.Instance.follow.transform.position) > 40)
        {
            PnlMgr.Instance.Open(UIPnlName.DialogUI, "Too far");
            return;
        }

        if (PlayInfo.Instance.GetBattleTeamSpriteDatas(true).Count < 3)
        {
            PnlMgr.Instance.Open(UIPnlName.DialogUI, "Caugth 3 Dinosaurs first");
            return;
        }

        PnlMgr.Instance.Close(UIPnlName.MainUI.ToString(), false);
        PnlMgr.Instance.Open(UIPnlName.PvpUI, this);
        // The count rises only once the battle panel is open, and it is saved straight after.
        HerosControl.Instance.challengeTimes += 1;
        HerosControl.Instance.SaveChallengeTimes();
    }
}
