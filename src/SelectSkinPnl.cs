/*
 * Shows every configured hero in a scrolling grid, three per row, and lets the player pick one as
 * their character. Open wires the buttons and builds the rows only when none exist, and Clear, run
 * on the exit path, destroys them so the next Open rebuilds. SetSelectModel records the chosen
 * hero and moves the highlight sprite onto the picked slot. OnClickOkBtn then checks medals,
 * deducts the hero's cup cost, saves and returns to the main screen. A delayed grid reposition is
 * kept so Close can cancel it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectSkinPnl : Pnl
{
    [SerializeField]
    private UILabel text;
    [SerializeField]
    private UIButton okbtn;
    [SerializeField]
    private UIButton exitbtn;
    [SerializeField]
    private UIButton helpbtn;
    [SerializeField]
    private UIScrollView scrollView;
    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private UISprite select;
    [SerializeField]
    private UILabel cuptxt;

    /// <summary>
    /// Set only by SetSelectModel and null until the player picks one, which OnClickOkBtn turns
    /// away with a dialog.
    /// </summary>
    public CfgHeros selectHero;

    private List<SelectItem> selectItems = new List<SelectItem>();

    /// <summary>
    /// Assigned in Start so other components can call SetSelectModel on the live panel; nothing
    /// here clears it.
    /// </summary>
    public static SelectSkinPnl Instance;
    public override void Start()
    {
        Instance = this;
        base.Start();
    }

    public override string GetPnlName()
    {
        return UIPnlName.SelectSkinUI.ToString();
    }

    public override void Open()
    {
        base.Open();
        UIEventListener.Get(okbtn.gameObject).onClick = OnClickOkBtn;
        UIEventListener.Get(exitbtn.gameObject).onClick = OnClickExitBtn;
        UIEventListener.Get(helpbtn.gameObject).onClick = OnClickHelpBtn;
        // Rows survive Close, so reopening after the OK path reuses them; only the exit path calls
        // Clear and forces a rebuild.
        if (selectItems == null || selectItems.Count == 0)
        {
            SetViewData();
        }
        // The highlight is hidden on each open, but selectHero still holds the last pick.
        select.gameObject.SetActive(false);
        cuptxt.text = PlayInfo.Instance.cup.ToString();
        UIModelDisplayMgr.Instance.gameObject.SetActive(true);
    }
    void Clear()
    {
        for (int i = 0; i < selectItems.Count; i++)
        {
            GameObject.Destroy(selectItems[i].gameObject);
        }
        selectItems.Clear();
    }

    public void SetViewData()
    {
        List<CfgHeros> herosList = ConfigMgr.Instance.GetCfgHeros();
        GameObject obj = AssetsManager.LoadResource<GameObject>("UI/SelectItem");
        // Each SelectItem row takes up to three heroes, so i steps by 3. With 7 heroes the loop
        // runs at i = 0, 3 and 6, making three rows, and the last row gets herosList[6] plus two
        // null slots.
        for (int i = 0; i < herosList.Count; i += 3)
        {
            GameObject itemObj = GameObject.Instantiate(obj);
            itemObj.transform.parent = grid.transform;
            itemObj.transform.localScale = Vector3.one;

            itemObj.transform.position = Vector3.zero;
            SelectItem item = itemObj.GetComponent<SelectItem>();
            // The first argument is the 1-based index of the row's first hero.
            item.SetData(i + 1, herosList[i], i + 1 >= herosList.Count ? null : herosList[i + 1], i + 2 >= herosList.Count ? null : herosList[i + 2]);
            selectItems.Add(item);
        }
        // Half a second later the grid is repositioned and scrolled to the top, once the new rows
        // exist; the handle is kept so Close can stop it if the panel shuts first.
        waitDo = GameMgr.Instance.WaitDo(0.5f, () =>
        {
            grid.repositionNow = true;
            scrollView.Scroll(0);
        });
    }
    Coroutine waitDo = null;
    public override void Close()
    {
        // The 3D model display is shown only while this panel is open.
        UIModelDisplayMgr.Instance.gameObject.SetActive(false);
        if (waitDo != null)
        {
            GameMgr.Instance.StopWaitDo(waitDo);
        }
        waitDo = null;
        base.Close();
    }

    public void SetSelectModel(CfgHeros herocfg, GameObject go)
    {
        select.gameObject.SetActive(true);
        selectHero = herocfg;
        // Reparenting to the slot's parent lets the slot's local x and y be copied as they are; z
        // is forced to 0.
        select.transform.parent = go.transform.parent;
        select.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, 0);
    }

    void OnClickHelpBtn(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
    }

    void OnClickOkBtn(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        if (selectHero == null)
        {
            PnlMgr.Instance.Open(UIPnlName.DialogUI, "Choose character");
            return;
        }

        // The medal check applies only once the player already owns a hero, so a first pick goes
        // through whatever its cup cost, and that cost is still subtracted below.
        if (PlayInfo.Instance.heros != null && PlayInfo.Instance.cup < selectHero.cup)
        {
            PnlMgr.Instance.Open(UIPnlName.DialogUI, "Not enough Medal");
            return;
        }

        PlayInfo.Instance.cup -= selectHero.cup;

        PlayInfo.Instance.heros = selectHero;

        // Saving before OpenMain persists the new cup total and hero together.
        PlayInfo.Instance.SaveInfo();
        GameMgr.Instance.OpenMain(GetPnlName());
    }
    void OnClickExitBtn(GameObject obj)
    {
        SoundMgr.Instance.PlayBtnSound();
        // Leaving requires an owned hero, since SkinInfoPnl.SetData reads PlayInfo.heros when it
        // fills its view.
        if (PlayInfo.Instance.heros == null)
        {
            PnlMgr.Instance.Open(UIPnlName.DialogUI, "Choose your character");
            return;
        }
        // Destroying the rows and display models before switching means the next Open starts from
        // an empty grid.
        Clear();
        UIModelDisplayMgr.Instance.Clear();
        PnlMgr.Instance.Open(UIPnlName.SkinInfoUI);
        PnlMgr.Instance.Close(GetPnlName(), true);
    }
}
