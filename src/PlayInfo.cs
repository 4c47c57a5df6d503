/*
 * Keeps the player's progress in a lazily created singleton: counters such as gold, boxes, lure,
 * cup and yaoshui read and write PlayerPrefs directly under keys prefixed by the player name,
 * while the hero and caught sprites live in memory and are written back as strings by SaveInfo.
 * Init loads the saved hero and sprites, then builds monster data from config. Methods that change
 * sprites call SaveInfo at once. The counters use _playName directly, so before PlayName has been
 * read or set their keys carry no name prefix.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayInfo
{
    private static PlayInfo _instance;
    public static PlayInfo Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PlayInfo();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Skips the config entry with id 1. spritesInfo is read as ';'-separated 'spriteId_level'
    /// items, so '3_2;5_1' gives sprite 3 at level 2 and sprite 5 at level 1, each with count 1; an
    /// empty string or malformed item throws in int.Parse.
    /// </summary>
    private void LoadMonsterData()
    {
        var cfgMonsters= ConfigMgr.Instance.GetCfgMonsters();
        for (int i = 0; i < cfgMonsters.Count; i++) 
        {
            if (cfgMonsters[i].id==1)
            {
                continue;
            }
            var monsterData=new MonsterData ();
            monsterData.cfgMonster = cfgMonsters [i];
            monsterData.spritesList = new List<SpriteData> ();

            var arraySpriteinfo = cfgMonsters [i].spritesInfo.Split (new char[]{ ';' });
            foreach (var item in arraySpriteinfo) 
            {
                var spritesInfo = item.Split (new char[]{ '_' });

                var spriteData = new SpriteData ();
                spriteData.cfgSprite = ConfigMgr.Instance.GetcfgSprite (int.Parse (spritesInfo [0]));
                spriteData.level = int.Parse (spritesInfo [1]);
                spriteData.spriteCount = 1;
                monsterData.spritesList.Add (spriteData);
            }

            // The list is never cleared, so a second Init appends every monster again, and
            // LoadInfo's Add throws on sprite ids already present.
            monsterDatas.Add (monsterData);
        }
    }

    private List<MonsterData> monsterDatas = new List<MonsterData>();

    public void Init()
    {
        LoadInfo ();
        LoadMonsterData ();
    }

    /// <summary>
    /// The PlayName setter runs first, so the starting stock of 200 cup, 5 boxes and 1 lure is
    /// written under the new name's keys.
    /// </summary>
    public void SaveName(string name)
    {
        PlayName=name;
        cup = 200;
        boxNum = 5;
        lure = 1;
    }


    public CfgHeros heros;
    public bool IsInfo;

    private void LoadInfo()
    {
        // A missing key reads as 0, so IsInfo and heros stay unset for a new player.
        var herosCfgId = PlayerPrefs.GetInt (PlayName + "_heroCfgId");
        if (herosCfgId > 0) 
        {
            IsInfo=true;
            heros=ConfigMgr.Instance.GetCfgHeros (herosCfgId);
        }

        var spriteinfo = PlayerPrefs.GetString (PlayName + "_spriteInfo");
        //格式：背包中的宠物
        if (!string.IsNullOrEmpty (spriteinfo))
        {
            // Entries are tab-separated; the trailing tab SaveInfo writes leaves an empty last
            // item, which the check below skips.
            var spriteinfoArray = spriteinfo.Split(new char[]{ '\t' });

            for (int i = 0; i < spriteinfoArray.Length; i++)
            {
                if (!string.IsNullOrEmpty (spriteinfoArray [i])) 
                {
                    var data = new SpriteData (); 
                    data.LoadContent (spriteinfoArray [i]);

                    // Add throws if two entries share a sprite id. countsprites sums counts while
                    // numsprites counts kinds, so entries with counts 2 and 3 give 5 and 2.
                    spriteDatas.Add (data.cfgSprite.id, data);
                    countsprites += data.spriteCount;
                }

            }
        }
    }

    public  Dictionary<int, SpriteData> spriteDatas = new Dictionary<int, SpriteData> ();



    public void SaveInfo()
    {
        // Nothing is saved without a name and a hero.
        if (string.IsNullOrEmpty (PlayName) || heros == null) 
        {
            return;
        }


        IsInfo = true;
        PlayerPrefs.SetInt (PlayName+"_heroCfgId", heros.id);

        // The whole list is rewritten on each save, every entry followed by a tab, e.g. two
        // sprites give 'a\tb\t'.
        var idList = new List<int>(spriteDatas.Keys);
        string info=string.Empty;
        for (int i = 0; i < idList.Count; i++) 
        {
            info += spriteDatas [idList [i]].ParseContent () + "\t";
        }

        PlayerPrefs.SetString (
            PlayName + "_spriteInfo", info); 
    }

    public int countsprites=0;

    /// <summary>
    /// For a new id the stored count comes from SpriteData.CreateSpriteData, not from num;
    /// countsprites always grows by num.
    /// </summary>
    public void SaveSpriteInfo(CfgSprites cfgSprite,int num=1)
    {
        if (spriteDatas.ContainsKey (cfgSprite.id))
        {
            spriteDatas[cfgSprite.id].spriteCount += num;
        }else{
            spriteDatas.Add (cfgSprite.id, SpriteData.CreateSpriteData (cfgSprite));    
        }
        countsprites +=num;

        SaveInfo ();
    }

    /// <summary>
    /// 道具数量
    /// </summary>
    /// <param name="count">Count.</param>
    public void AddBoxNum(int count)
    {
        // The count is written to PlayerPrefs at once, and the dialog panel opens on every call.
        boxNum += count;
        PnlMgr.Instance.Open (UIPnlName.DialogUI, "Get AD");
    }
    public void Addlure(int count)
    {
        lure += count;
        PnlMgr.Instance.Open (UIPnlName.DialogUI, "Get AD");
    }

    public void LevelUpSprite(int id)
    {
        spriteDatas [id].LevelUp ();
        SaveInfo ();
    }

    public void ChangeSprite(int id,int battle)
    {
        spriteDatas [id].battle = battle;
        SaveInfo ();
    }

    /// <summary>
    /// With isBattle true, returns up to three sprites whose battle is nonzero, in dictionary key
    /// order, and sets battle to 0 on any further ones without saving; with false, returns those
    /// whose battle is 0. With four marked sprites, the first three are returned and the fourth is
    /// unmarked.
    /// </summary>
    public List<SpriteData> GetBattleTeamSpriteDatas(bool isBattle)
    {
        var spriteList = new List<SpriteData> ();
        var idList = new List<int>(spriteDatas.Keys);

        for (int i = 0; i < idList.Count; i++) 
        {

            if (isBattle) 
            {
                if (spriteDatas [idList [i]].battle != 0) 
                {
                    if (spriteList.Count<3)
                    {
                        spriteList.Add (spriteDatas [idList [i]]);
                    }else 
                    {
                        spriteDatas [idList [i]].battle = 0;
                    }
                }
            }else 
            {
                if (spriteDatas [idList [i]].battle == 0) 
                {
                    spriteList.Add (spriteDatas [idList [i]]);
                }
            }
        }
        return spriteList;
    }

    /// <summary>
    /// 获取尚未捕获的精灵
    /// </summary>
    /// <returns>The not caught.</returns>
    public List<CfgSprites> GetNotCaught()
    {
        var notCaught=new List<CfgSprites>();
        var cfgSprites = ConfigMgr.Instance.GetCfgSprites ();

        for (int i = 0; i < cfgSprites.Count; i++)
        {
            if (!spriteDatas.ContainsKey (cfgSprites [i].id))
            {
                notCaught.Add (cfgSprites [i]);
            }
        }
        return notCaught;
    }

    private int _maxSprites;

    public int maxSprites
    {
        get
        {
            // Zero also means not yet loaded, so an empty sprite config is queried again on every
            // read.
            if (_maxSprites == 0)
            {
                _maxSprites = ConfigMgr.Instance.GetCfgSprites().Count;
            }
            return _maxSprites;
        }
    }

    private string _playName;

    public int numsprites
    {
        get
        {
            return spriteDatas.Count;
        }
    }

    public int GoldNum
    {
        get
        {
            // A key that was never written reads as 0.
            return PlayerPrefs.GetInt (_playName+"_goldnum");
        }
        set
        {
            PlayerPrefs.SetInt (_playName+"_goldnum", value);
        }
    }

    #region 道具数量
    public int boxNum
    {
        get
        {
            return PlayerPrefs.GetInt (_playName+"_boxnum");
        }
        set
        {
            PlayerPrefs.SetInt (_playName+ "_boxnum", value);
        }
    }
    public int lure
    {
        get
        {
            return PlayerPrefs.GetInt (_playName+"_lure");
        }
        set
        {
            PlayerPrefs.SetInt (_playName+ "_lure", value);
        }
    }

    public int cup
    {
        get
        {
            return PlayerPrefs.GetInt (_playName+"_cup");
        }
        set
        {
            PlayerPrefs.SetInt (_playName+ "_cup", value);
        }
    }

    public int yaoshui
    {
        get
        {
            return PlayerPrefs.GetInt (_playName+"_yaoshui");
        }
        set
        {
            PlayerPrefs.SetInt (_playName+ "_yaoshui", value);
        }
    }
    #endregion

    public string modelName
    {
        get
        {
            if (heros != null)
            {
                return heros.preName;
            }
            return string.Empty;
        }
    }

    public bool IsName
    {
        get
        {
            return !string.IsNullOrEmpty (PlayName);
        }
    }

    public string PlayName
    {
        get{
        // An empty cached name is read again from PlayerPrefs on every access until a name is
        // stored.
        if (string.IsNullOrEmpty (_playName)) 
            {
                _playName = PlayerPrefs.GetString ("PlayName");
            }
            return _playName;
        }
        set
        {
            _playName = value;
            PlayerPrefs.SetString ("PlayName", value);
        }
    }
}
