using UnityEngine;

// Base row of a config table; the tables are read from Resources/Config/<ClassName>.
public class Config
{
    public int id;
}

public class CfgHeros : Config
{
    public string name;
    public string preName;
    public int cup;
    public float angle;
}

public class CfgSprites : Config
{
    public string name;
    public string preName;
    public string icon;
    // 1 wood, 2 water, 3 fire
    public int attribute;
    // 1 common, 2 rare, 3 epic
    public int type;
    public int topAngleE;
    public int topAngleM;
    public int fireAngle1;
    public int fireAngle2;
    public Vector3 fireOffset1;
    public Vector3 fireOffset2;
    public float resultAngele;
}

public class CfgMonsters : Config
{
    public string name;
    public string preName;
    // "spriteId_level;..."; id 1 is the lure box and has no team
    public string spritesInfo;
}

public class CfgSpriteLevelUp : Config
{
    public int spriteId;
    public int level;
    public int compseNum;
    public int potion;
    public int hp;
    public int attack;
    public int specialDamage;
    public int specialDamagePer;
}

public class CfgShop : Config
{
    // 1 bought with gold, 2 gold by ad
    public int type;
    // 1 gold, 2 potion, 3 balls, 4 bait
    public int currencyType;
    public float price;
    public int playCount;
}
