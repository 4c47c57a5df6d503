/*
 * A tappable pet: within 40 units of the followed player, a tap closes the main panel and opens
 * the collect panel for it.
 */
using UnityEngine;

public class Pet : Entity
{
    void Start()
    {
        rayType = RayType.Pet;
    }

    public override void OnTop()
    {
        if (Vector3.Distance(transform.position, PlayerControl.Instance.follow.transform.position) > 40)
        {
            PnlMgr.Instance.Open(UIPnlName.DialogUI, "Too far");
            return;
        }

        PnlMgr.Instance.Close(UIPnlName.MainUI.ToString(), false);
        PnlMgr.Instance.Open(UIPnlName.CollectUI, this);
    }
}
