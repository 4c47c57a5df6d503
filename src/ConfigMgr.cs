/*
 * Parses each config table once, on the first use of Instance, into typed lists by reflection, and
 * answers lookups with linear searches of those lists. LoadConfig maps header names to public
 * fields, then fills one new row object per non-blank line, parsing each cell by its field's type.
 * Lookups return null when nothing matches, and the list getters hand out the stored lists
 * themselves, so a change through one caller is seen by all.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

// Holds the config tables. Each table is a TextAsset Resources/Config/<ClassName>: tab-separated,
// the first row names the fields, one row per config.
public class ConfigMgr
{
    private static ConfigMgr _instance = null;
    private List<CfgHeros> cfgHeros;
    private List<CfgSprites> cfgSprites;
    private List<CfgMonsters> cfgMonsters;
    private List<CfgSpriteLevelUp> cfgSpriteLevelUps;
    private List<CfgShop> cfgShops;

    /// <summary>
    /// If any table fails to load or parse, the constructor throws before _instance is set, so the
    /// next access to Instance tries again from the start.
    /// </summary>
    public ConfigMgr()
    {
        cfgHeros = LoadConfig<CfgHeros>();
        cfgSprites = LoadConfig<CfgSprites>();
        cfgMonsters = LoadConfig<CfgMonsters>();
        cfgSpriteLevelUps = LoadConfig<CfgSpriteLevelUp>();
        cfgShops = LoadConfig<CfgShop>();
    }

    public static ConfigMgr Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ConfigMgr();
            }
            return _instance;
        }
    }

    private static List<T> LoadConfig<T>() where T : Config, new()
    {
        List<T> list = new List<T>();
        string name = typeof(T).Name;
        TextAsset asset = AssetsManager.LoadResource<TextAsset>("Config/" + name);
        string[] lines = asset.text.Replace("\r", string.Empty).Split('\n');
        string[] header = lines[0].Split('\t');
        FieldInfo[] fields = new FieldInfo[header.Length];
        for (int i = 0; i < header.Length; i++)
        {
            // Header names must match public field names exactly, since GetField without binding
            // flags is case-sensitive; one unknown column fails the whole table.
            fields[i] = typeof(T).GetField(header[i].Trim());
            if (fields[i] == null)
            {
                throw new Exception("Config/" + name + ": no field " + header[i]);
            }
        }
        for (int i = 1; i < lines.Length; i++)
        {
            // This also drops the empty piece that a trailing newline leaves.
            if (lines[i].Trim().Length == 0)
            {
                continue;
            }
            // A missing last column reads as an empty string.
            string[] values = lines[i].Split('\t');
            T cfg = new T();
            for (int j = 0; j < fields.Length; j++)
            {
                // Cells past the header's width are ignored, and a short row gives "" to the
                // remaining fields, which ParseValue turns into a FormatException for int or float
                // fields, so only string columns may be left off.
                string value = j < values.Length ? values[j].Trim() : string.Empty;
                fields[j].SetValue(cfg, ParseValue(fields[j].FieldType, value));
            }
            list.Add(cfg);
        }
        return list;
    }

    /// <summary>
    /// For example, the cell "1.5,0,-2" in a Vector3 column becomes (1.5, 0, -2), and fewer than
    /// three parts throws. Every other field type receives the raw string, so only string, int,
    /// float and Vector3 fields can be filled.
    /// </summary>
    private static object ParseValue(Type type, string value)
    {
        if (type == typeof(int))
        {
            return int.Parse(value, CultureInfo.InvariantCulture);
        }
        if (type == typeof(float))
        {
            return float.Parse(value, CultureInfo.InvariantCulture);
        }
        if (type == typeof(Vector3))
        {
            // "x,y,z"
            string[] v = value.Split(',');
            return new Vector3(float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture), float.Parse(v[2], CultureInfo.InvariantCulture));
        }
        return value;
    }

    public List<CfgHeros> GetCfgHeros()
    {
        return cfgHeros;
    }

    public CfgHeros GetCfgHeros(int id)
    {
        // With duplicate ids the first row in the table wins; the other by-id lookups below behave
        // the same.
        return cfgHeros.Find(cfg => cfg.id == id);
    }

    public List<CfgSprites> GetCfgSprites()
    {
        return cfgSprites;
    }

    public CfgSprites GetcfgSprite(int id)
    {
        return cfgSprites.Find(cfg => cfg.id == id);
    }

    public List<CfgMonsters> GetCfgMonsters()
    {
        return cfgMonsters;
    }

    public CfgMonsters GetCfgMonstersDic(int id)
    {
        return cfgMonsters.Find(cfg => cfg.id == id);
    }

    // Null when the sprite has no such level, i.e. past its last level.
    public CfgSpriteLevelUp GetCfgSpriteLevelUpBySpriteIdAndLevel(int spriteId, int level)
    {
        return cfgSpriteLevelUps.Find(cfg => cfg.spriteId == spriteId && cfg.level == level);
    }

    public List<CfgShop> GetCfgShopByType(int type)
    {
        // FindAll returns a new list, empty when no row has that type.
        return cfgShops.FindAll(cfg => cfg.type == type);
    }

    public GameObject GetModel(string preName)
    {
        // Loads the prefab Resources/Models/<preName>; a missing one is logged and returned as
        // null.
        return AssetsManager.LoadResource<GameObject>("Models/" + preName);
    }
}
