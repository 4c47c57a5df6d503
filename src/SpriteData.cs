/*
 * Holds one collected sprite's count, level and battle value. Every assignment to these saves
 * through PlayInfo.SaveInfo, so LoadContent and CreateSpriteData each save several times.
 * ParseContent and LoadContent write and read the star-separated form "id*count*level*battle",
 * e.g. "3*7*2*0".
 */
using UnityEngine;

public class SpriteData
{
    public CfgSprites cfgSprite;

    /// <summary>
    /// 抽到了数量 
    /// </summary>
    int _spriteCount;
    public int spriteCount
    {
        get
        {
            return _spriteCount;
        }
        set
        {
            _spriteCount = value;
            PlayInfo.Instance.SaveInfo();
        }
    }

    int _level = 0;
    public int level
    {
        get
        {
            return _level;
        }
        set
        {
            _level = value;
            PlayInfo.Instance.SaveInfo();
        }
    }

    int _battle = 0;
    public int battle
    {
        get
        {
            return _battle;
        }
        set
        {
            _battle = value;
            PlayInfo.Instance.SaveInfo();
        }
    }

    /// <summary>
    /// 能否升级
    /// </summary>
    public bool IsUpLevel
    {
        // Looks up the entry for the next level. When none exists the sprite is at its cap, so
        // reading this property also sets IsFullLevel.
        get
        {
            //碎片是否大于升级所需碎片， 且溶液大于升级所需溶液
            CfgSpriteLevelUp mCfg = ConfigMgr.Instance.GetCfgSpriteLevelUpBySpriteIdAndLevel(cfgSprite.id, level + 1);
            if (mCfg == null)
            {
                IsFullLevel = true;
                return false;
            }

            return spriteCount >= mCfg.compseNum && PlayInfo.Instance.yaoshui >= mCfg.potion;
        }
    }

    /// <summary>
    /// 恐龙等级是否达到上限
    /// </summary>
    public bool IsFullLevel = false;


    /// <summary>
    /// Check IsUpLevel first: this method does not test the counts. Example: 7 pieces with a cost
    /// of 5 leave 2; 5 pieces with a cost of 5 would leave 0, so the count is kept at 1.
    /// </summary>
    public void LevelUp()
    {
        CfgSpriteLevelUp mCfg = ConfigMgr.Instance.GetCfgSpriteLevelUpBySpriteIdAndLevel(cfgSprite.id, level + 1);
        if (mCfg != null)
        {
            PlayInfo.Instance.yaoshui -= mCfg.potion;
            int reduceSpriteNum = spriteCount - mCfg.compseNum;
            spriteCount = reduceSpriteNum != 0 ? reduceSpriteNum : 1;
            level++;
        }
    }

    public string ParseContent()
    {
        return cfgSprite.id + "*" + spriteCount + "*" + level + "*" + battle;
    }

    public void LoadContent(string content)
    {
        string[] spriteStr = content.Split('*');
        cfgSprite = ConfigMgr.Instance.GetcfgSprite(int.Parse(spriteStr[0]));
        spriteCount = int.Parse(spriteStr[1]);
        level = 1;
        // Shorter strings are accepted: "3*7" loads with level 1, and a missing fourth part leaves
        // battle unchanged.
        if (spriteStr.Length > 2)
        {
            level = int.Parse(spriteStr[2]);
        }

        if (spriteStr.Length > 3)
        {
            battle = int.Parse(spriteStr[3]);
        }
    }

    public static SpriteData CreateSpriteData(CfgSprites cfg)
    {
        SpriteData spriteData = new SpriteData();
        spriteData.cfgSprite = cfg;
        spriteData.spriteCount = 1;
        spriteData.level = 1;

        return spriteData;
    }
}
