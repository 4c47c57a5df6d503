/*
 * Detail panel for one dinosaur. SetData chooses between an owned SpriteData with training enabled
 * and a bare CfgSprites at a given level, and SetView fills icon, rarity, element and stats from
 * level-up config. Stats come from the current level's entry, while the shown requirement and
 * potion cost come from the next level's. The train button checks count and potion against that
 * requirement before asking PlayInfo to level up. The close button returns to the recorded parent
 * panel, and the add button opens the other shop.
 */
using UnityEngine;

public class SpriteInfoPnl : Pnl
{
    [SerializeField]
    private GameObject train_go;
    [SerializeField]
    private UILabel yaoshui;
    [SerializeField]
    private UILabel level;
    [SerializeField]
    private UISprite rareIcon;
    [SerializeField]
    private UILabel spriteName;
    [SerializeField]
    private UILabel count;
    [SerializeField]
    private UISprite icon;
    [SerializeField]
    private UISprite attribute;
    [SerializeField]
    private UILabel health;
    [SerializeField]
    private UILabel damage;
    [SerializeField]
    private UILabel superStrike;
    [SerializeField]
    private UILabel train;

    [SerializeField]
    private GameObject addBtn;
    [SerializeField]
    private GameObject closeBtn;
    [SerializeField]
    private GameObject trainBtn;

    /// <summary>
    /// Set only on the owned path; the train button reads it, so it is valid only while train_go is
    /// shown.
    /// </summary>
    private SpriteData spriteData;
    private CfgSpriteLevelUp sLevelUpnextCfg;
    private CfgSprites cfgSprite;
    private int lv;

    /// <summary>
    /// Stays BattleTeamUI until SetData supplies another parent.
    /// </summary>
    private UIPnlName parentUIPnlName = UIPnlName.BattleTeamUI;

    public override string GetPnlName()
    {
        return UIPnlName.SpriteInfoUI.ToString();
    }
    public override void Open()
    {
        base.Open();
        UIEventListener.Get(addBtn).onClick = (GameObject go) =>
        {
            SoundMgr.Instance.PlayBtnSound();
            PnlMgr.Instance.parentUIPnlName = UIPnlName.SpriteInfoUI;
            PnlMgr.Instance.Open(UIPnlName.OtherShopUI);
            Close();
        };
        UIEventListener.Get(closeBtn).onClick = (GameObject go) => 
        {
            SoundMgr.Instance.PlayBtnSound();
            PnlMgr.Instance.Open(parentUIPnlName);
            Close();
        };
        UIEventListener.Get(trainBtn).onClick = (GameObject go) => 
        {
            SoundMgr.Instance.PlayBtnSound();
            // With 3 owned and compseNum 5 the click stops here; with 5 owned it moves on to
            // compare yaoshui against potion.
            if (spriteData.spriteCount < sLevelUpnextCfg.compseNum)
            {
                PnlMgr.Instance.Open(UIPnlName.DialogUI, "Not enough Dinosaurs");
                return;
            }
            if (PlayInfo.Instance.yaoshui < sLevelUpnextCfg.potion)
            {
                PnlMgr.Instance.Open(UIPnlName.DialogUI, "Not enough Potion");
                return;
            }
            // Passing both checks still depends on spriteData.IsUpLevel, and when it is false
            // nothing happens and no message shows. After a level-up the view re-reads
            // spriteData's level and count.
            if (spriteData.IsUpLevel)
            {
                PlayInfo.Instance.LevelUpSprite(spriteData.cfgSprite.id);
                SetView(spriteData.cfgSprite, spriteData.level, spriteData.spriteCount);
            }
            else
            {
                return;
            }

        };
    }

    public override void SetData(params object[] data)
    {
        base.SetData(data);
        if (data != null && data.Length > 0)
        {
            // data[0] is the return panel; data[1] is either owned SpriteData, which
            // allows training, or a bare CfgSprites shown at level data[2] with the train area
            // hidden.
            parentUIPnlName = (UIPnlName)data[0];
            if (data[1] is SpriteData)
            {
                train_go.SetActive(true);
                spriteData = (SpriteData)data[1];
                SetView(spriteData.cfgSprite, spriteData.level, spriteData.spriteCount);
            }
            else if (data[1] is CfgSprites)
            {
                train_go.SetActive(false);
                // The non-owned view always shows a count of 1, at the level parsed from data[2]'s
                // text.
                SetView((CfgSprites)data[1], int.Parse(data[2].ToString()), 1);
            }
        }
    }

    private void SetView(CfgSprites cfgSprite, int lv, int spriteCount)
    {
        this.lv = lv;
        this.cfgSprite = cfgSprite;
        // At max level there is no lv+1 entry, so the current level's entry is used, as TeamItem does.
        sLevelUpnextCfg = ConfigMgr.Instance.GetCfgSpriteLevelUpBySpriteIdAndLevel(cfgSprite.id, lv+1) ?? ConfigMgr.Instance.GetCfgSpriteLevelUpBySpriteIdAndLevel(cfgSprite.id, lv);

        CfgSpriteLevelUp currLevelUpCfg = ConfigMgr.Instance.GetCfgSpriteLevelUpBySpriteIdAndLevel(cfgSprite.id, lv);

        icon.spriteName = cfgSprite.icon;
        ResetSpriteSize(icon,1.2f);
        level.text = lv.ToString();
        spriteName.text = cfgSprite.name;
        // With 3 owned and 5 needed for the next level this reads "+3/5".
        count.text = string.Format("+{0}/{1}", spriteCount, sLevelUpnextCfg.compseNum);
        string attributeTxt = string.Empty;
        // Attributes 1 to 3 select the wood, water and fire sprites; any other value leaves the
        // name empty.
        switch (cfgSprite.attribute)
        {
            case 1:
                attributeTxt = "wood";
                break;
            case 2:
                attributeTxt = "water";
                break;
            case 3:
                attributeTxt = "fire";
                break;
            default:
                break;
        }

        attribute.spriteName = attributeTxt;
        ResetSpriteSize(attribute);
        string rareIconTxt = string.Empty;
        // Types 1 to 3 select the common, rare and epic sprites; any other value leaves the name
        // empty.
        switch (cfgSprite.type)
        {
            case 1:
                rareIconTxt = "common";
                break;
            case 2:
                rareIconTxt = "rare";
                break;
            case 3:
                rareIconTxt = "epic";
                break;
            default:
                break;
        }
        rareIcon.spriteName = rareIconTxt;
        ResetSpriteSize(rareIcon,0.6f);
        health.text = currLevelUpCfg.hp.ToString();
        damage.text = currLevelUpCfg.attack.ToString();
        superStrike.text = currLevelUpCfg.specialDamage.ToString();
        train.text = sLevelUpnextCfg.potion.ToString();
        yaoshui.text = PlayInfo.Instance.yaoshui.ToString();
    }

    void ResetSpriteSize(UISprite sprite,float size=1f)
    {
        // Width and height become atlas size × size × 0.8, truncated, so a 100-pixel sprite at
        // size 1.2 becomes 96 and at 0.6 becomes 48. When the atlas has no sprite by that name,
        // the size stays as it is.
        UISpriteData data = sprite.atlas.GetSprite(sprite.spriteName);
        if (data != null)
        {
            sprite.width = (int)(data.width * size * 0.8);
            sprite.height = (int)(data.height * size * 0.8);
        }
    }
}
