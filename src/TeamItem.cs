/*
 * Fills three sprite slots, each an ItemInfo that caches its child widgets and draws either an
 * owned SpriteData or a CfgSprites placeholder. SetData reads a list from datas[0] and a mode from
 * datas[1], building the slots on first use: mode 1 places sprites by battle value, mode 2 places
 * them in list order, and mode 3 shows placeholders. Refresh sets each slot's isFree flag, which
 * GetFreeItemInfo reads, and sends clicks to BattleTeamPnl.Instance.OnSelect.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamItem : MonoBehaviour
{
    /// <summary>
    /// Holds one slot's widgets and the data last drawn in it; Init numbers the slots 1 to 3.
    /// </summary>
    public class ItemInfo
    {
        public UISprite icon;
        public UISprite iconHui;
        public GameObject itemObj;
        public UILabel lv;
        public UILabel rareName;
        public UILabel count;
        public UISprite no;
        public UISprite rare;
        public GameObject yesObj;
        public UILabel noName;
        public UISprite attribute;
        public UISprite levelUp;

        public SpriteData sData;
        public CfgSprites cfg;

        public int index;
        public bool isFree = true;
        /// <summary>
        /// Each widget is found by a fixed child path, so the slot prefab needs a yes branch and a
        /// no branch with these children, or Find returns null and the lookup throws.
        /// </summary>
        public ItemInfo(Transform mTransform, int index)
        {
            this.index = index;
            itemObj = mTransform.gameObject;
            yesObj = mTransform.Find("yes").gameObject;
            icon = mTransform.Find("yes/Icon").GetComponent<UISprite>();
            lv = mTransform.Find("yes/rare/level").GetComponent<UILabel>();
            rare = mTransform.Find("yes/rare").GetComponent<UISprite>();
            rareName = mTransform.Find("yes/rareName").GetComponent<UILabel>();
            count = mTransform.Find("yes/count").GetComponent<UILabel>();
            no = mTransform.Find("no").GetComponent<UISprite>();
            iconHui = mTransform.Find("no/bg").GetComponent<UISprite>();
            noName = mTransform.Find("no/noName").GetComponent<UILabel>();
            attribute = mTransform.Find("yes/attribute").GetComponent<UISprite>();
            levelUp = mTransform.Find("yes/levelUp").GetComponent<UISprite>();
        }

        public void Hide()
        {
            itemObj.SetActive(false);
        }

        /// <summary>
        /// Sizes the widget to 80 percent of its atlas sprite times size: a 100 by 50 sprite with
        /// size 1.2 becomes 96 by 48, and with the default 1 it becomes 80 by 40. If the atlas has
        /// no sprite of that name, the widget keeps its size.
        /// </summary>
        private void ResetSpriteSize(UISprite sprite,float size = 1f)
        {
            var data = sprite.atlas.GetSprite(sprite.spriteName);
            if (data != null)
            {
                sprite.width = (int)(data.width * size * 0.8);
                sprite.height = (int)(data.height * size * 0.8);
            }
        }

        public void SetData(SpriteData sData)
        {
            this.sData = sData;
            Refresh();
        }

        public void Refresh()
        {
            if (sData != null)
            {
                isFree = false;
				// Reads the composition target for the next level; at the top level there is none,
				// so the current level's entry is used instead, and the label reads for example
				// +5/10 for 5 owned and compseNum 10.
				CfgSpriteLevelUp nextLevelCfg = ConfigMgr.Instance.GetCfgSpriteLevelUpBySpriteIdAndLevel(sData.cfgSprite.id, sData.level + 1);
				if (nextLevelCfg == null) {
					nextLevelCfg = ConfigMgr.Instance.GetCfgSpriteLevelUpBySpriteIdAndLevel(sData.cfgSprite.id, sData.level);
				}
                itemObj.SetActive(true);
                yesObj.SetActive(true);
                no.gameObject.SetActive(false);
                icon.spriteName = sData.cfgSprite.icon;

                ResetSpriteSize(icon,1.2f);

                lv.text = sData.level.ToString();
                this.rareName.text = sData.cfgSprite.name;
                count.text = string.Format("+{0}/{1}", sData.spriteCount, nextLevelCfg.compseNum);
                levelUp.gameObject.SetActive(sData.IsUpLevel);

                // Assigning onClick replaces any earlier handler, so repeated Refresh calls leave
                // one listener that reports this slot.
                UIEventListener.Get(itemObj).onClick = (go) =>
                  {
                      BattleTeamPnl.Instance.OnSelect(true,this);
                  };

                var attributeName = string.Empty;
                // Codes 1 to 3 pick an atlas sprite name; any other code leaves the name empty,
                // and the rarity switch below works the same way.
                switch (sData.cfgSprite.attribute)
                {
                    case 1://木
                        attributeName = "wood"; break;
                    case 2://水
                        attributeName = "water"; break;
                    case 3://火
                        attributeName = "fire"; break;
                }

                attribute.spriteName = attributeName;
                ResetSpriteSize(attribute);

                var rareName = string.Empty;
                switch (sData.cfgSprite.type)
                {
                    case 1://普通
                        rareName = "common"; break;
                    case 2://稀有
                        rareName = "rare"; break;
                    case 3://史诗
                        rareName = "epic"; break;
                }

                rare.spriteName = rareName;
                ResetSpriteSize(rare);
            }
            else
            {
                // A null sData frees the slot so GetFreeItemInfo can return it.
                isFree = true;
                itemObj.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the placeholder side for a sprite not owned; unlike the SpriteData overload it
        /// leaves isFree and sData unchanged, and a type outside 1 to 3 keeps the previous frame
        /// name.
        /// </summary>
        public void SetData(CfgSprites cfg)
        {
            this.cfg = cfg;
            itemObj.SetActive(true);
            yesObj.SetActive(false);
            no.gameObject.SetActive(true);
            iconHui.spriteName = cfg.icon;
            noName.text = cfg.name;

            if (cfg.type == 1)
            {
                no.spriteName = "what common";
            }
            else if (cfg.type == 2)
            {
                no.spriteName = "what rare";
            }
            else if (cfg.type == 3)
            {
                no.spriteName = "what epic";
            }
            ResetSpriteSize(no);
            ResetSpriteSize(iconHui,1.2f);
        }
    }

    [SerializeField]
    ItemInfo[] itemInfos;

    List<SpriteData> spriteDatas;
    List<CfgSprites> spriteCfgs;

    int caughtState; //1通关   2推图备用   3图鉴

    private void Init()
    {
        itemInfos = new ItemInfo[3];
        itemInfos[0] = new ItemInfo(transform.Find("Item1"), 1);
        itemInfos[1] = new ItemInfo(transform.Find("Item2"), 2);
        itemInfos[2] = new ItemInfo(transform.Find("Item3"), 3);
    }

    /// <summary>
    /// Returns the first free slot in array order, or null when all three hold data; isFree changes
    /// only in Refresh.
    /// </summary>
    public ItemInfo GetFreeItemInfo()
    {
        for (int i = 0; i < itemInfos.Length; i++)
        {
            if (itemInfos[i].isFree)
            {
                return itemInfos[i];
            }
        }
        return null;
    }

    /// <summary>
    /// datas[1] must be a boxed int or the cast throws, and datas[0] must be a
    /// List&lt;SpriteData&gt; for modes 1 and 2 or a List&lt;CfgSprites&gt; for mode 3. Any other
    /// mode only updates caughtState.
    /// </summary>
    public void SetData(params object[] datas)
    {
        if (itemInfos == null)
        {
            Init();
        }
        caughtState = (int)datas[1];
        if (caughtState == 1)
        {
            spriteDatas = (List<SpriteData>)datas[0];
            for (int i = 0; i < itemInfos.Length; i++)
            {
                // Slot i shows the sprite whose battle value is i + 1; a slot with no match gets
                // null and is hidden and freed.
                itemInfos[i].SetData(GetSpriteDataToBattle(i + 1));
            }
        }
        else if (caughtState == 2)
        {
            spriteDatas = (List<SpriteData>)datas[0];
            for (int i = 0; i < itemInfos.Length; i++)
            {
                // Sprites past the third are not shown, and a short or null list hides the
                // remaining slots.
                if (spriteDatas != null && spriteDatas.Count > i)
                {
                    itemInfos[i].SetData(spriteDatas[i]);
                }
                else
                {
                    itemInfos[i].Hide();
                }
            }
        }
        else if (caughtState == 3)
        {
            spriteCfgs = (List<CfgSprites>)datas[0];
            SetOtherData();
        }
    }

    //图鉴精灵
    private void SetOtherData()
    {
        for (int i = 0; i < itemInfos.Length; i++)
        {
            if (i < spriteCfgs.Count)
            {
                itemInfos[i].SetData(spriteCfgs[i]);
            }
            else
            {
                itemInfos[i].itemObj.SetActive(false);
            }
        }
    }

    #region battle team

    /// <summary>
    /// Returns the first match in list order: with battle values 0, 2, 1, slot 1 gets the third
    /// entry, slot 2 the second, and slot 3 null.
    /// </summary>
    private SpriteData GetSpriteDataToBattle(int battle)
    {
        if (spriteDatas != null && spriteDatas.Count > 0)
        {
            for (int i = 0; i < spriteDatas.Count; i++)
            {
                if (spriteDatas[i].battle == battle)
                {
                    return spriteDatas[i];
                }
            }
        }
        return null;
    }

    #endregion

    public void OnClickPlay(GameObject go)
    {
    }
}
