/*
 * Builds and drives the team panel. Open wires the close, upgrade and swap buttons, then SetView
 * fills the fixed battle-team row and instantiates rows of up to three entries for caught and
 * not-caught sprites. OnSelect records a chosen entry and shows a floating select panel, which
 * Update keeps over that entry's object. Upgrade and swap act through PlayInfo; a swap then
 * rebuilds the view with Clear followed by SetView. Close runs Clear, so instantiated rows are
 * destroyed rather than accumulating across openings.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 战队界面
/// </summary>
public class BattleTeamPnl : Pnl
{
    /// <summary>
    /// Assigned in Open; the upgrade handler closes the panel through it.
    /// </summary>
    public static BattleTeamPnl Instance;

    [SerializeField]
    private GameObject battleTeamObj;

    [SerializeField]
    private GameObject caughtObj;
    [SerializeField]
    private UILabel caughtlable;
    [SerializeField]
    private GameObject notCaughtObj;

    [SerializeField]
    private TeamItem battleTeamItem;

    [SerializeField]
    private GameObject ColseBtn;

    /// <summary>
    /// 默认选择界面
    /// </summary>
    [SerializeField]
    private GameObject selectPnl;
    [SerializeField]
    private GameObject upLevelBtn;
    [SerializeField]
    private GameObject changeBtn;
    [SerializeField]
    private GameObject upLevelIconObj;

    /// <summary>
    /// Reloaded from resources on every SetView call and used as the template for each row.
    /// </summary>
    private GameObject battleItemObj;

    /// <summary>
    /// The entry the select panel belongs to; null when nothing is picked, and reset by SetView.
    /// </summary>
    private TeamItem.ItemInfo selectItemInfo;

    private Coroutine waitDo;


    /// <summary>
    /// Holds both caught and not-caught rows; the serialized battle-team row is not in it, so Clear
    /// leaves that row alone.
    /// </summary>
    private List<TeamItem> caughtTeamItemList = new List<TeamItem>();

    public override string GetPnlName()
    {
        return UIPnlName.BattleTeamUI.ToString();
    }
    /// <summary>
    /// Passing no itemInfo just hides the panel; the upgrade icon is only updated when an entry is
    /// given.
    /// </summary>
    public void OnSelect(bool isSelect, TeamItem.ItemInfo itemInfo = null)
    {
        this.selectItemInfo = itemInfo;
        selectPnl.SetActive(isSelect);
        if (itemInfo != null)
        {
            upLevelIconObj.SetActive(itemInfo.sData.IsUpLevel);
        }
    }
    void Update()
    {
        // Repositioned each frame so the panel stays on the selected entry's object even if that
        // object moves.
        if (selectItemInfo != null && selectPnl.activeSelf)
        {
            selectPnl.transform.position = selectItemInfo.itemObj.transform.position;
        }
    }

    public override void SetData(params object[] data)
    {
        base.SetData(data);

    }
    private void OnHideSelectItemInfo(GameObject go)
    {
        SoundMgr.Instance.PlayBtnSound();

        selectPnl.SetActive(false);
    }
    public override void Open()
    {
        Instance = this;
        base.Open();
        UIEventListener.Get(ColseBtn).onClick = (go) =>
        {
            SoundMgr.Instance.PlayBtnSound();
            Close();
            PnlMgr.Instance.Open(UIPnlName.MainUI);
        };
        UIEventListener.Get(battleTeamItem.gameObject).onClick = OnHideSelectItemInfo;

        UIEventListener.Get(upLevelBtn).onClick = (go) =>
        {
            SoundMgr.Instance.PlayBtnSound();
            if (selectItemInfo != null)
            {
                // An upgradable sprite is levelled in place and its icon and entry refreshed;
                // otherwise the sprite info panel opens with this panel's name and the sprite
                // data, and this panel closes.
                if (selectItemInfo.sData.IsUpLevel)
                {
                    PlayInfo.Instance.LevelUpSprite(selectItemInfo.sData.cfgSprite.id);
                    upLevelIconObj.SetActive(selectItemInfo.sData.IsUpLevel);
                    selectItemInfo.Refresh();
                }
                else
                {
                    PnlMgr.Instance.Open(UIPnlName.SpriteInfoUI, UIPnlName.BattleTeamUI, selectItemInfo.sData);
                    Instance.OnSelect(false);
                    Instance.Close();
                }
            }
        };
        UIEventListener.Get(changeBtn).onClick = (go) =>
        {
            SoundMgr.Instance.PlayBtnSound();
            // A zero battle value sends the sprite to a free seat; if no seat is free a dialog is
            // shown and the return skips the rebuild. Any other value calls ChangeSprite with seat
            // 0.
            if (selectItemInfo.sData.battle == 0)
            {
                TeamItem.ItemInfo battleSeat = battleTeamItem.GetFreeItemInfo();
                if (battleSeat != null)
                {
                    PlayInfo.Instance.ChangeSprite(selectItemInfo.sData.cfgSprite.id, battleSeat.index);
                }
                else
                {
                    PnlMgr.Instance.Open(UIPnlName.DialogUI, "Battle Seats FULL");
                    return;
                }
            }
            else
            {
                PlayInfo.Instance.ChangeSprite(selectItemInfo.sData.cfgSprite.id, 0);
            }
            // Rows are rebuilt from fresh PlayInfo data so both lists reflect the swap.
            Clear();
            SetView();
        };

        SetView();
    }
    private void SetView()
    {
        selectItemInfo = null;
        selectPnl.SetActive(false);

        battleItemObj = AssetsManager.LoadResource<GameObject>("UI/TeamItem");
        battleTeamItem.SetData(PlayInfo.Instance.GetBattleTeamSpriteDatas(true), 1);
        List<SpriteData> listSData = PlayInfo.Instance.GetBattleTeamSpriteDatas(false);
        float offsetY = -110;
        caughtlable.text = string.Empty;
        if (listSData != null && listSData.Count > 0)
        {
            // Ceiling division into rows of three: 7 sprites give 7/3 + 1 = 3 rows, 6 give 2.
            int charNum = listSData.Count % 3 != 0 ? listSData.Count / 3 + 1 : listSData.Count / 3;
            for (int i = 0; i < charNum; i++)
            {
                GameObject temObj = GameObject.Instantiate(battleItemObj);
                temObj.transform.parent = caughtObj.transform;
                temObj.transform.localPosition = new Vector3(0, offsetY);
                temObj.transform.localScale = Vector3.one;
                TeamItem item = temObj.GetComponent<TeamItem>();

                // The last row takes the remainder: with 7 sprites, row 2 fails 9 <= 7 and gets
                // GetRange(6, 1).
                if (i * 3 + 3 <= listSData.Count)
                {
                    item.SetData(listSData.GetRange(i * 3, 3), 2);
                }
                else
                {
                    item.SetData(listSData.GetRange(i * 3, listSData.Count - i * 3), 2);
                }
                // Each row sits 456 units below the previous one, starting at -110.
                offsetY -= 456;

                UIEventListener.Get(temObj).onClick = OnHideSelectItemInfo;
                caughtTeamItemList.Add(item);
            }
            caughtlable.text = string.Format("Caught:{0}/{1}" , PlayInfo.Instance.numsprites,PlayInfo.Instance.maxSprites);
        }

        // With 3 caught rows offsetY is -110 - 1368 = -1478; the extra 230 gap gives -1708, added
        // to caughtObj's y to place the not-caught block. With no caught rows it is -340.
        offsetY -= 230;
        notCaughtObj.transform.localPosition = new Vector3(0, offsetY + caughtObj.transform.localPosition.y);
        // Not-caught rows are positioned inside notCaughtObj, so they restart at -60.
        offsetY = -60;
        List<CfgSprites> notCaught = PlayInfo.Instance.GetNotCaught();
        if (notCaught != null && notCaught.Count > 0)
        {
            int charNum = notCaught.Count % 3 != 0 ? notCaught.Count / 3 + 1 : notCaught.Count / 3;
            for (int i = 0; i < charNum; i++)
            {
                GameObject temObj = GameObject.Instantiate(battleItemObj);
                temObj.transform.parent = notCaughtObj.transform;
                temObj.transform.localScale = Vector3.one;
                temObj.transform.localPosition = new Vector3(0, offsetY);
                TeamItem item = temObj.GetComponent<TeamItem>();

                if (i * 3 + 3 <= notCaught.Count)
                {
                    item.SetData(notCaught.GetRange(i * 3, 3), 3);
                }
                else
                {
                    item.SetData(notCaught.GetRange(i * 3, notCaught.Count - i * 3), 3);
                }
                offsetY -= 456;
                UIEventListener.Get(temObj).onClick = OnHideSelectItemInfo;

                caughtTeamItemList.Add(item);
            }

        }
    }
    /// <summary>
    /// Rows are destroyed before the base close, and any running coroutine is stopped.
    /// </summary>
    public override void Close()
    {
        Clear();
        if (waitDo != null)
            GameMgr.Instance.StopWaitDo(waitDo);
        this.waitDo = null;
        base.Close();
    }
    /// <summary>
    /// The list is emptied after destroying the rows so the next SetView starts from none.
    /// </summary>
    private void Clear()
    {
        for (int i = 0; i < this.caughtTeamItemList.Count; i++)
        {
            Destroy(caughtTeamItemList[i].gameObject);
        }
        caughtTeamItemList.Clear();
    }
}
