/*
 * Pairs a monster's config entry with its list of sprite data.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterData
{
    public CfgMonsters cfgMonster;
    public List<SpriteData> spritesList;
}
