/*
 * Runs a turn-based battle between the player's team and a monster's team, each shown in three
 * slot objects, and settles the result. Open must run before SetData, because Open builds and
 * resets the slot lists that SetData fills: the player's slots from the battle team and the
 * enemy's slots from the monster config. The fight button starts the Fight coroutine. Each round
 * the player's side strikes, then the enemy's side, and the next round runs in a fresh coroutine
 * until one side has no slot left that can fight. FightFinish then shows the win or lose view,
 * changes cup (and yaoshui on a win), and moves the player's pet models onto the result model.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PvpPnl : Pnl
{
    public GameObject FightBtn;
    public GameObject backBtn;
    public GameObject helpBtn;
    public UILabel otherName;
    public UILabel cup;

    public GameObject team1;
    public GameObject team2;

    public GameObject fightObj;
    public GameObject winObj;
    public GameObject loseObj;

    public GameObject winModelObj;
    public GameObject loseModelObj;

    public GameObject winBtn;
    public GameObject loseBtn;

    /// <summary>
    /// Attack effect prefabs, one per attribute. A slot uses effects[attribute - 1], so this list
    /// needs at least as many entries as the highest attribute value used.
    /// </summary>
    public List<GameObject> effects;

    /// <summary>
    /// The player's slots. teamInfos2 holds the enemy's slots. Fight indexes the other list with
    /// the same i, so both lists must have the same length; Open builds three in each.
    /// </summary>
    List<ItemInfo> teamInfos1;
    List<ItemInfo> teamInfos2;

    public static PvpPnl Instance;

    public bool isFighting = false;

    /// <summary>
    /// 0 while the battle goes on, 1 when the player's team is wiped out, 2 when the enemy's team
    /// is wiped out; Fight sets it and FightFinish reads it.
    /// </summary>
    int state;

    CfgMonsters cfgMonster;

    /// <summary>
    /// Set only when SetData receives a Monster rather than a bare CfgMonsters; on a win it is
    /// destroyed and removed from HerosControl.
    /// </summary>
    Monster monster;

    /// <summary>
    /// Duration in seconds of each leg of an attacker's move, read through PvpPnl.Instance by
    /// ItemInfo.PlayEffect and used again in Fight's waits. 延迟移动时长 is the pause before the move
    /// starts.
    /// </summary>
    public float 攻击时移动速度 = 1f;
    public float 延迟移动时长 = 0.01f;

    public override string GetPnlName()
    {
        return UIPnlName.PvpUI.ToString();
    }
    /// <summary>
    /// Stops the battle music that Open starts, so every path out of the panel silences it.
    /// </summary>
    public override void Close()
    {
        SoundMgr.Instance.StopFightBgSound();
        base.Close();
    }
    public override void Open()
    {
        base.Open();
        SoundMgr.Instance.PlayFightBgSound();
        // ItemInfo reads the static Instance for isFighting and the move timing, so it has to be
        // assigned before any slot can be clicked or can attack.
        Instance = this;
        isFighting = false;

        // Built only once, because AddComponent on every Open would stack extra ItemInfo
        // components on the same child objects.
        if (teamInfos1 == null)
        {
            teamInfos1 = new List<ItemInfo>();
            teamInfos1.Add(team1.transform.Find("Item1").gameObject.AddComponent<ItemInfo>());
            teamInfos1.Add(team1.transform.Find("Item2").gameObject.AddComponent<ItemInfo>());
            teamInfos1.Add(team1.transform.Find("Item3").gameObject.AddComponent<ItemInfo>());
        }
        if (teamInfos2 == null)
        {
            teamInfos2 = new List<ItemInfo>();
            teamInfos2.Add(team2.transform.Find("Item1").gameObject.AddComponent<ItemInfo>());
            teamInfos2.Add(team2.transform.Find("Item2").gameObject.AddComponent<ItemInfo>());
            teamInfos2.Add(team2.transform.Find("Item3").gameObject.AddComponent<ItemInfo>());
        }
        // Init runs on every Open. It looks up the child widgets again and replaces the slot's
        // click handler.
        for (int i = 0; i < teamInfos1.Count; i++)
        {
            teamInfos1[i].Init();
        }
        for (int i = 0; i < teamInfos2.Count; i++)
        {
            teamInfos2[i].Init();
        }

        // The handlers are assigned with =, not +=, so opening the panel again replaces them
        // rather than adding duplicates.
        UIEventListener.Get(backBtn).onClick = (obj) =>
        {
            SoundMgr.Instance.PlayBtnSound();

            if (isFighting)
            {
                PnlMgr.Instance.Open(UIPnlName.DialogUI, "Fighting...Wait till ended");
                return;
            }
            Close();
            //隐藏
            PnlMgr.Instance.Open(UIPnlName.MainUI);
        };

        UIEventListener.Get(helpBtn).onClick = (obj) =>
        {
            SoundMgr.Instance.PlayBtnSound();

            if (isFighting)
            {
                PnlMgr.Instance.Open(UIPnlName.DialogUI, "Fighting...Wait till ended");
                return;
            }
            PnlMgr.Instance.Open(UIPnlName.HelpUI);
        };

        UIEventListener.Get(FightBtn).onClick = (obj) =>
        {
            SoundMgr.Instance.PlayBtnSound();

            if (isFighting)
            {
                PnlMgr.Instance.Open(UIPnlName.DialogUI, "Fighting...Wait till ended");
                return;
            }
            // Set before the coroutine starts, so that a second click, back, help or a slot click
            // during the battle only shows the wait dialog.
            isFighting = true;

            StartCoroutine(Fight());

            FightBtn.gameObject.SetActive(false);
        };

        UIEventListener.Get(winBtn).onClick = (obj) =>
        {
            Close();
            //隐藏
            PnlMgr.Instance.Open(UIPnlName.MainUI);
        };
        UIEventListener.Get(loseBtn).onClick = (obj) =>
        {
            Close();
            //隐藏
            PnlMgr.Instance.Open(UIPnlName.MainUI);
        };
        // Returns to the pre-battle view. FightFinish moves the result models to y 380, and here
        // they are put back at the origin.
        state = 0;
        FightBtn.gameObject.SetActive(true);
        fightObj.SetActive(true);
        winObj.SetActive(false);
        loseObj.SetActive(false);

        loseModelObj.transform.localPosition = Vector3.zero;
        winModelObj.transform.localPosition = Vector3.zero;
    }
    /// <summary>
    /// One round: the player's attacks, then the enemy's reply if the enemy still has a slot that
    /// can fight. The round then either starts a new Fight coroutine or ends the battle.
    /// </summary>
    IEnumerator Fight()
    {
        for (int i = 0; i < teamInfos1.Count; i++)
        {
            // A fighter strikes the opponent in the same slot if that one can fight, or else the
            // first opponent that can fight, searching from slot 0. Example: if enemy slot 1 is
            // down, player slot 1 hits enemy slot 0, or slot 2 when slot 0 is also down. If no
            // opponent can fight, there is no attack. PlayEffect is started but not awaited, so
            // all attackers move at the same time.
            if (teamInfos1[i].CanFight)
            {
                if (teamInfos2[i].CanFight)
                {
                    StartCoroutine(teamInfos1[i].PlayEffect(teamInfos2[i].attckpoint.transform.position, 延迟移动时长));
                    // Attack lowers hp at once, but isDeath is only set later in Damage. Within
                    // one round, a target already at zero hp still counts as able to fight and can
                    // be hit again.
                    teamInfos2[i].Attack(teamInfos1[i].cfgSpriteLevelUp);
                }
                else
                {
                    for (int j = 0; j < teamInfos2.Count; j++)
                    {
                        if (teamInfos2[j].CanFight)
                        {
                            StartCoroutine(teamInfos1[i].PlayEffect(teamInfos2[j].attckpoint.transform.position, 延迟移动时长));
                            teamInfos2[j].Attack(teamInfos1[i].cfgSpriteLevelUp);
                            break;
                        }
                    }
                }
            }
        }
        // Shorter than a full PlayEffect, which takes 延迟移动时长 + 2 × 攻击时移动速度 + 攻击动画时长. With the
        // defaults of 1 and 0.01, the wait is 1.11 s plus the animation, against 2.01 s plus the
        // animation. Hp bars therefore update while the attackers are still moving back.
        yield return new WaitForSeconds(攻击时移动速度 + AnimationMgr.攻击动画时长 + 延迟移动时长 +0.1f);
        //刷新显示层
        for (int i = 0; i < teamInfos1.Count; i++)
        {
            teamInfos1[i].RefreshShow();
        }
        for (int i = 0; i < teamInfos2.Count; i++)
        {
            // Only the side that was hit runs Damage, which turns the hp changed by Attack into
            // the bar fill and the death state.
            teamInfos2[i].Damage();
        }

        // Team 2 is checked last, so if both teams are wiped out in the same check, state ends up
        // 2 and the battle counts as a win.
        if(IsAllDeath(teamInfos1))
        {
            state = 1;
        }
        if (IsAllDeath(teamInfos2))
        {
            state = 2;
        }
        // With the default speed of 1 this waits 2 s, which is longer than the rest of any return
        // move, so all pets are back before the next side attacks.
        yield return new WaitForSeconds(攻击时移动速度 + 1);
        if (state == 0)
        {
            yield return new WaitForSeconds(2);
            for (int i = 0; i < teamInfos2.Count; i++)
            {
                if (teamInfos2[i].CanFight)
                {
                    if (teamInfos1[i].CanFight)
                    {
                        StartCoroutine(teamInfos2[i].PlayEffect(teamInfos1[i].attckpoint.transform.position, 延迟移动时长));
                        teamInfos1[i].Attack(teamInfos2[i].cfgSpriteLevelUp);
                    }
                    else
                    {
                        for (int j = 0; j < teamInfos1.Count; j++)
                        {
                            if (teamInfos1[j].CanFight)
                            {
                                StartCoroutine(teamInfos2[i].PlayEffect(teamInfos1[j].attckpoint.transform.position, 延迟移动时长));
                                teamInfos1[j].Attack(teamInfos2[i].cfgSpriteLevelUp);
                                break;
                            }
                        }
                    }
                }
            }
            yield return new WaitForSeconds(攻击时移动速度 + AnimationMgr.攻击动画时长 + 延迟移动时长 + 0.1f);
            //刷新显示层
            for (int i = 0; i < teamInfos1.Count; i++)
            {
                teamInfos1[i].Damage();
            }
            for (int i = 0; i < teamInfos2.Count; i++)
            {
                teamInfos2[i].RefreshShow();
            }

            if (IsAllDeath(teamInfos1))
            {
                state = 1;
            }
            if (IsAllDeath(teamInfos2))
            {
                state = 2;
            }
            yield return new WaitForSeconds(攻击时移动速度 + 1);
        }
        // Each new round runs as a fresh coroutine after 2 s; isFighting stays true until
        // FightFinish.
        if (state==0)
        {
            yield return new WaitForSeconds(2);
            StartCoroutine(Fight());
        }
        else
        {
            FightFinish();
        }
    }

    /// <summary>
    /// Hides the fight view and shows the matching result. Cup and yaoshui are changed in PlayInfo,
    /// and the label shows the new cup value.
    /// </summary>
    private void FightFinish()
    {
        fightObj.SetActive(false);
        if(state==1)
        {
            Debug.Log("打输了");

            winObj.SetActive(false);
            loseObj.SetActive(true);

            // A loss costs 10 cup and a win adds 20. Nothing here keeps cup from going below zero.
            PlayInfo.Instance.cup -= 10;
            cup.text = PlayInfo.Instance.cup.ToString();

            for (int i = 0; i < teamInfos1.Count; i++)
            {
                // The player's pets leave their slots and are posed on the result model using the
                // config's resultAngele. The player's SetData puts a reused pet back under its
                // slot.
                teamInfos1[i].pet.transform.parent = loseModelObj.transform;
                teamInfos1[i].pet.transform.localRotation = Quaternion.Euler(0, teamInfos1[i].spriteData.cfgSprite.resultAngele, 0);
            }
            loseModelObj.transform.localPosition = new Vector3(0, 380, 0);
        }
        else if(state == 2)
        {
            Debug.Log("赢了");
            winObj.SetActive(true);
            loseObj.SetActive(false);

            if (monster != null)
            {
                monster.OnDestory();
                HerosControl.Instance.RemoveModel(monster);
                monster = null;
            }

            PlayInfo.Instance.cup += 20;
            PlayInfo.Instance.yaoshui += 100;

            cup.text = PlayInfo.Instance.cup.ToString();
            for (int i = 0; i < teamInfos1.Count; i++)
            {
                teamInfos1[i].pet.transform.parent = winModelObj.transform;
                Debug.Log("角度："+teamInfos1[i].spriteData.cfgSprite.resultAngele);
                teamInfos1[i].pet.transform.localRotation = Quaternion.Euler(0, teamInfos1[i].spriteData.cfgSprite.resultAngele, 0);

                teamInfos1[i].PlayWin();
            }
            winModelObj.transform.localPosition = new Vector3(0, 380, 0);
        }
        // Only cleared here, so while a battle is in progress the back, help and slot clicks stay
        // blocked.
        isFighting = false;
    }
    /// <summary>
    /// Hidden slots count as dead because CanFight is false for them; an empty list returns true.
    /// </summary>
    public bool IsAllDeath(List<ItemInfo> teamInfos)
    {
        for (int i = 0; i < teamInfos.Count; i++)
        {
            if (teamInfos[i].CanFight)
                return false;
        }
        return true;
    }
    /// <summary>
    /// A Monster or a CfgMonsters in data[0] chooses the opponent. With no data, the cfgMonster
    /// from the previous call is used again.
    /// </summary>
    public override void SetData(params object[] data)
    {
        if (data != null && data.Length > 0)
        {
            if (data[0] is Monster)
            {
                monster = (Monster)data[0];
                cfgMonster = (CfgMonsters)monster.cfg;
            }
            else if (data[0] is CfgMonsters)
                cfgMonster = (CfgMonsters)data[0];
        }
        // Entries are separated by ';' and each is id_level. Example: "12_5;7_3" gives enemy slot
        // 0 sprite 12 at level 5 and slot 1 sprite 7 at level 3, and slot 2 is hidden. A part that
        // is not a number makes int.Parse throw.
        string[] spritesInfos = cfgMonster.spritesInfo.Split(new char[]{';'});
        List<SpriteData> datas= PlayInfo.Instance.GetBattleTeamSpriteDatas(true);
        // Player slots beyond the number of team members are hidden, which also marks them free so
        // that Fight skips them.
        for (int i = 0; i < teamInfos1.Count; i++)
        {
            if (i < datas.Count)
            {
                teamInfos1[i].SetData(datas[i], effects);
            }else
            {
                teamInfos1[i].Hide();
            }
        }
        otherName.text = cfgMonster.name;
        cup.text = PlayInfo.Instance.cup.ToString();

        for (int i = 0; i < teamInfos2.Count; i++)
        {
            if (i < spritesInfos.Length)
            {
                string[] strs = spritesInfos[i].Split(new char[] { '_' });
                teamInfos2[i].SetData(ConfigMgr.Instance.GetcfgSprite(int.Parse(strs[0])),int.Parse(strs[1]),effects);
            }
            else
            {
                teamInfos2[i].Hide();
            }
        }

    }
    /// <summary>
    /// A single battle slot. It binds a config or a player sprite to the slot's widgets and owns
    /// the pet model and effect instances. It keeps the hp used in battle and plays the attack
    /// movement.
    /// </summary>
    public class ItemInfo : MonoBehaviour
    {
        public GameObject itemObj;
        public UILabel lv;
        public UILabel rareName;
        public UISprite rare;
        public UISprite attribute;
        public GameObject model;
        public GameObject effect;
        public UISprite hpAmount;
        public GameObject attckpoint;

        /// <summary>
        /// Instantiated under the model child, or reparented to a result model after a battle;
        /// petEffect is created under the effect child.
        /// </summary>
        public GameObject pet;
        GameObject petEffect;


        public SpriteData spriteData;
        CfgSprites cfgSprite;

        public CfgSpriteLevelUp cfgSpriteLevelUp;
        int level;
        int hp;
        /// <summary>
        /// True until a SetData fills the slot, and true again after Hide. Together with isDeath it
        /// decides CanFight.
        /// </summary>
        public bool isFree = true;

        public bool isDeath =false;

        AnimationMgr animationMgr;


        public bool CanFight
        {
            get
            {
                return !(isFree || isDeath);
            }
        }

        /// <summary>
        /// Needs child objects named model, effect, rare, rare/level, rareName, attribute, hp and
        /// attckpoint; Find throws a null dereference here if one is missing.
        /// </summary>
        public void Init()
        {
            Transform tra=this.transform;
            itemObj =tra.gameObject;
            model = tra.Find("model").gameObject;
            effect = tra.Find("effect").gameObject;
            lv = tra.Find("rare/level").GetComponent<UILabel>();
            rare = tra.Find("rare").GetComponent<UISprite>();
            rareName = tra.Find("rareName").GetComponent<UILabel>();
            attribute = tra.Find("attribute").GetComponent<UISprite>();
            hpAmount = tra.Find("hp").GetComponent<UISprite>();
            attckpoint = tra.Find("attckpoint").gameObject;

            effect.SetActive(false);
            // Opens the sprite info panel with PvpUI as the panel to return to. Player slots pass
            // their SpriteData; enemy slots pass the config and level instead.
            UIEventListener.Get(itemObj).onClick = (obj) =>
            {
                if (PvpPnl.Instance.isFighting)
                {
                    PnlMgr.Instance.Open(UIPnlName.DialogUI, "Fighting...Wait till ended");
                    return;
                }
                PnlMgr.Instance.Close(PvpPnl.Instance.GetPnlName(),false);
                if (spriteData != null)
                {
                    PnlMgr.Instance.Open(UIPnlName.SpriteInfoUI, UIPnlName.PvpUI, spriteData);
                }
                else
                {
                    PnlMgr.Instance.Open(UIPnlName.SpriteInfoUI, UIPnlName.PvpUI, cfgSprite, level);
                }
            };
        }

        public void Hide()
        {
            itemObj.SetActive(false);
            isFree = true;
        }

        public void RefreshShow()
        {
            // petEffect is created only in SetData, so a hidden slot is skipped.
            if (isFree)
                return;
            petEffect.transform.localPosition = Vector3.zero;
            petEffect.SetActive(false);
        }

        public void Damage()
        {
            // Example: 30 hp left out of a maximum of 120 gives 0.25. Overkill leaves hp negative,
            // which gives a negative fill. A hidden slot may never have had SetData, so it is
            // skipped.
            if (isFree)
                return;
            hpAmount.fillAmount = (float)hp / cfgSpriteLevelUp.hp;
            if (hp <= 0)
            {
                isDeath = true;
                animationMgr.PlaySad();

                DeathStatus();
                if (cfgSprite != null)
                    Debug.Log(cfgSprite.name + "死亡");
                if (spriteData != null)
                    Debug.Log(spriteData.cfgSprite.name + "死亡");
            }
        }

        /// <summary>
        /// Drops the sprite source so that the null checks in the click handler and in Damage see
        /// only the current one. Reset undoes the dark look set by DeathStatus.
        /// </summary>
        public void Clear()
        {
            spriteData = null;
            cfgSprite = null;
            level = 0;
            Reset();

        }

        public void PlayWin()
        {
            animationMgr.PlayHappyLoop();
        }

        /// <summary>
        /// The parameter 延迟移动时长 hides the panel's field of the same name and defaults to 0.1 when
        /// it is left out. The sequence is: run animation, pause, tween to the point, fighting
        /// animation, tween back to the model's world position, then OnAttkEnd. A dead attacker
        /// does nothing.
        /// </summary>
        public IEnumerator PlayEffect(Vector3 point, float 延迟移动时长 = 0.1f)
        {

            if(!isDeath)
            {
                //攻击音效
                SoundMgr.Instance.PlayAttackSound();
                animationMgr.PlayRun();
                yield return new WaitForSeconds(延迟移动时长);
                iTween.MoveTo(pet, iTween.Hash("position", point, "time", PvpPnl.Instance.攻击时移动速度));
                yield return new WaitForSeconds(PvpPnl.Instance.攻击时移动速度);
                animationMgr.PlayFighting();
                yield return new WaitForSeconds(AnimationMgr.攻击动画时长);
                iTween.MoveTo(pet, iTween.Hash("position", model.transform.position, "time", PvpPnl.Instance.攻击时移动速度));
                yield return new WaitForSeconds(PvpPnl.Instance.攻击时移动速度);
                OnAttkEnd();
            }
            yield return null;
        }

        /// <summary>
        /// The same return move done through iTween callbacks: it waits 攻击动画时长, tweens back, then
        /// iTween calls OnAttkEnd by name on this object.
        /// </summary>
        void OnAttkMoveEnd()
        {

            animationMgr.PlayFighting();
            //回位
            iTween.MoveTo(pet, iTween.Hash("position", model.transform.position, "delay", AnimationMgr.攻击动画时长,"time", PvpPnl.Instance.攻击时移动速度, "oncomplete", "OnAttkEnd", "oncompletetarget", gameObject));
        }
        void OnAttkEnd()
        {
            // Resets the local position to zero, not to the fireOffset that was used when the pet
            // was placed.
            pet.transform.localPosition = Vector3.zero;
            animationMgr.PlayIdle();
        }

        /// <summary>
        /// Only hp changes here; the bar and the death state wait for Damage. A dead target ignores
        /// the hit.
        /// </summary>
        public void Attack(CfgSpriteLevelUp attackSprite)
        {
            if (isDeath)
                return;

            int damage = attackSprite.attack;
            // Range(0,100) gives 0 to 99, so specialDamagePer is the chance in percent: 0 never
            // hits and 100 always hits.
            if(UnityEngine.Random.Range(0,100)<attackSprite.specialDamagePer)
            {
                damage += attackSprite.specialDamage;
            }

            hp -= damage;
        }
        /// <summary>
        /// Darkens the rarity and attribute sprites and hides the hp bar; Reset restores all three.
        /// </summary>
        void DeathStatus()
        {
            rare.color = Color.black;
            attribute.color = Color.black;
            hpAmount.gameObject.SetActive(false);
        }
        void Reset()
        {
            rare.color = Color.white;
            attribute.color = Color.white;
            hpAmount.gameObject.SetActive(true);
        }

        /// <summary>
        /// Fills a player slot. Max hp comes from the level-up config for the sprite's id and
        /// level, and the pet is posed with topAngleE, fireAngle1 and fireOffset1.
        /// </summary>
        public void SetData(SpriteData spriteData, List<GameObject> effects)
        {
            Clear();
            isFree = false;
            this.spriteData = spriteData;
            cfgSpriteLevelUp = ConfigMgr.Instance.GetCfgSpriteLevelUpBySpriteIdAndLevel(spriteData.cfgSprite.id, spriteData.level);//属性
            hp = cfgSpriteLevelUp.hp;
            isDeath = false;

            effect.SetActive(false);
            hpAmount.fillAmount = 1;
            itemObj.SetActive(true);

            // The pet model is reused when the prefab name matches, which avoids instantiating it
            // again; it is reparented and put back in its pose, because a result screen may have
            // moved it.
            if (pet == null || spriteData.cfgSprite.preName != pet.name)
            {
                if (pet != null )
                {
                    Destroy(pet);
                }
                pet = CreateModel(spriteData.cfgSprite.preName, model, spriteData.cfgSprite.topAngleE, spriteData.cfgSprite.fireAngle1, spriteData.cfgSprite.fireOffset1);
            }
            else
            {
                pet.transform.parent = model.transform;
                pet.transform.localPosition = spriteData.cfgSprite.fireOffset1;
                pet.transform.localRotation = Quaternion.Euler(spriteData.cfgSprite.topAngleE, spriteData.cfgSprite.fireAngle1, 0);
            }

            // Attribute 1 to 3 picks effects[0] to effects[2]; for example, fire (3) uses
            // effects[2]. The instance is replaced only when the prefab name differs, and this
            // works because CreateEffect copies the prefab's name.
            if (petEffect == null || effects[spriteData.cfgSprite.attribute - 1].name != petEffect.name)
            {
                if (petEffect != null)
                {
                    Destroy(petEffect);
                }
                petEffect = CreateEffect(effects[spriteData.cfgSprite.attribute - 1], effect);
            }


            // Read again each time, because the pet may have just been replaced. PlayEffect,
            // Damage and PlayWin all go through it.
            animationMgr = pet.GetComponent<AnimationMgr>();

            lv.text = spriteData.level.ToString();
            rareName.text = spriteData.cfgSprite.name;

            string attr = string.Empty;
            // Attribute 1, 2 or 3 picks the wood, water or fire sprite; any other value leaves the
            // name empty.
            switch (spriteData.cfgSprite.attribute)
            {
                case 1:
                    attr = "wood";
                    break;
                case 2:
                    attr = "water";
                    break;
                case 3:
                    attr = "fire";
                    break;
            }
            attribute.spriteName = attr;
            ResetSpriteSize(attribute);
            string rareStr = string.Empty;
            switch (spriteData.cfgSprite.type)
            {
                case 1:
                    rareStr = "common";
                    break;
                case 2:
                    rareStr = "rare";
                    break;
                case 3:
                    rareStr = "epic";
                    break;
            }

            rare.spriteName = rareStr;
            ResetSpriteSize(rare);
        }
        /// <summary>
        /// Fills an enemy slot from a config and level. The pose uses topAngleM, fireAngle2 and
        /// fireOffset2. A reused pet is not reparented or re-posed here.
        /// </summary>
        public void SetData(CfgSprites cfgSprite, int level, List<GameObject> effects)
        {
            Clear();
            isFree = false;
            this.cfgSprite = cfgSprite;
            this.level = level;
            isDeath = false;
            hpAmount.fillAmount = 1;
            effect.SetActive(false);

            cfgSpriteLevelUp = ConfigMgr.Instance.GetCfgSpriteLevelUpBySpriteIdAndLevel(cfgSprite.id, level);//属性

            hp = cfgSpriteLevelUp.hp;

            itemObj.SetActive(true);
            if (pet == null || cfgSprite.preName != pet.name)
            {
                if(pet!=null )
                {
                    Destroy(pet);
                }
                pet = CreateModel(cfgSprite.preName, model, cfgSprite.topAngleM, cfgSprite.fireAngle2, cfgSprite.fireOffset2);
            }

            if (petEffect == null || effects[cfgSprite.attribute - 1].name != petEffect.name)
            {
                if (petEffect != null)
                {
                    Destroy(petEffect);
                }
                petEffect = CreateEffect(effects[cfgSprite.attribute - 1],effect);
            }

            animationMgr = pet.GetComponent<AnimationMgr>();

            lv.text = level.ToString();
            rareName.text = cfgSprite.name;

            string attr = string.Empty;
            switch (cfgSprite.attribute)
            {
                case 1:
                    attr = "wood";
                    break;
                case 2:
                    attr = "water";
                    break;
                case 3:
                    attr = "fire";
                    break;
            }
            attribute.spriteName = attr;
            ResetSpriteSize(attribute);


            string rareStr = string.Empty;
            switch (cfgSprite.type)
            {
                case 1:
                    rareStr = "common";
                    break;
                case 2:
                    rareStr = "rare";
                    break;
                case 3:
                    rareStr = "epic";
                    break;
            }
            rare.spriteName = rareStr;
            ResetSpriteSize(rare);

        }
        /// <summary>
        /// Sizes the widget to the atlas sprite's pixel size multiplied by size. For example, a
        /// 40×30 sprite with the default 1 stays 40×30. The size is left unchanged if the atlas has
        /// no sprite of that name.
        /// </summary>
        void ResetSpriteSize( UISprite sprite, float size = 1f)
        {
            UISpriteData data = sprite.atlas.GetSprite(sprite.spriteName);
            if (data != null)
            {
                sprite.width = (int)(data.width * size);
                sprite.height = (int)(data.height * size);
            }
        }
        GameObject CreateEffect(GameObject effectObj, GameObject parentObj)
        {
            // The copy is placed under the parent at local zero with unit scale, and the prefab's
            // name is copied so that SetData can compare names later.
            GameObject goInstance = UnityEngine.Object.Instantiate(effectObj);
            goInstance.transform.parent = parentObj.transform;
            goInstance.transform.localScale = Vector3.one;
            goInstance.name = effectObj.name;

            goInstance.transform.localPosition = new Vector3(0, 0, 0);
            Transform[] transforms = goInstance.GetComponentsInChildren<Transform>();
            foreach (var item in transforms)
            {
                // Every descendant is moved to the UI layer, not just the root, so that the whole
                // copy renders like the rest of the panel.
                item.gameObject.layer = LayerMask.NameToLayer("UI");
            }
            return goInstance;
        }
        /// <summary>
        /// Instantiates the model prefab without its BoxCollider and CharacterController, then
        /// parents and poses it. It scales the model by 120 and moves every descendant to the UI
        /// layer.
        /// </summary>
        GameObject CreateModel(string name, GameObject parentObj, int topangle, int angle, Vector3 offset)
        {
            GameObject goInstance = UnityEngine.Object.Instantiate(ConfigMgr.Instance.GetModel(name));
            if (goInstance.GetComponent<BoxCollider>() != null)
            {
                // Object.Destroy takes effect at the end of the frame, so the components are still
                // attached while the rest of this method runs.
                UnityEngine.Object.Destroy(goInstance.GetComponent<BoxCollider>());
            }
            if (goInstance.GetComponent<CharacterController>() != null)
            {
                UnityEngine.Object.Destroy(goInstance.GetComponent<CharacterController>());
            }
            goInstance.transform.parent = parentObj.transform;
            goInstance.transform.localPosition = offset;
            goInstance.transform.localRotation = Quaternion.Euler(new Vector3(topangle, angle, 0));

            goInstance.transform.localScale = Vector3.one * 120f;
            Transform[] transforms = goInstance.GetComponentsInChildren<Transform>();
            foreach (var item in transforms)
            {
                item.gameObject.layer = LayerMask.NameToLayer("UI");
            }

            return goInstance;
        }
    }
}
