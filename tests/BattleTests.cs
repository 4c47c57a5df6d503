/*
 * Battle tests driven through the frame loop. Each test builds a team with TeamTests.Map and
 * PlayInfo.ChangeSprite, then opens the battle panel by a button, a tapped trainer or PnlMgr
 * directly. It steps frames with StandIn.Wait and asserts slot health fills, the win or lose
 * object, cup and yaoshui counts, and the open panels.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    /// <summary>On the map with Triceratops, Raptor and Stegosaurus in seats 1 to 3.</summary>
    static void Team()
    {
        TeamTests.Map(1, 2, 3);
        for (int id = 1; id <= 3; id++)
        {
            PlayInfo.Instance.ChangeSprite(id, id);
        }
    }

    /// <summary>Opens the battle against Trainer Ann: Triceratops 1 (hp 105), Raptor 2, Stegosaurus 1 (hp 100).</summary>
    static void AgainstAnn()
    {
        PnlMgr.Instance.Open(UIPnlName.PvpUI, ConfigMgr.Instance.GetCfgMonstersDic(2));
        StandIn.Wait(0.5f);
    }

    static PvpPnl.ItemInfo[] Slots(int team)
    {
        GameObject obj = team == 1 ? PvpPnl.Instance.team1 : PvpPnl.Instance.team2;
        // Passing true includes inactive slots, so a hidden slot still appears and the indexes
        // stay fixed after Hide.
        return obj.GetComponentsInChildren<PvpPnl.ItemInfo>(true);
    }

    static CfgSpriteLevelUp Hit(int attack, int specialDamagePer)
    {
        // specialDamage equals attack, so a hit that adds its special removes twice the attack.
        return new CfgSpriteLevelUp { hp = 1000, attack = attack, specialDamage = attack, specialDamagePer = specialDamagePer };
    }

    [Fact]
    public void PvpSpendsTenMedalsRefusesBackHelpAndSlotsWhileFightingAndEndsWhenOneSideFalls()
    {
        Team();
        Game.Click("MainUI/pvpBtn");

        Assert.Equal(new[] { "PvpUI" }, Game.OpenPanels());
        // Opening the panel has already moved cup to 190; the end-of-battle checks below expect
        // 210 after a win and 180 after a loss.
        Assert.Equal(190, PlayInfo.Instance.cup);
        Assert.Equal("Triceratops", Game.Text("PvpUI/team1/Item1/rareName"));

        Game.Click("PvpUI/FightBtn");
        foreach (string path in new[] { "PvpUI/backBtn", "PvpUI/helpBtn", "PvpUI/team1/Item2" })
        {
            Game.Click(path);
            Assert.Equal("Fighting...Wait till ended", Game.Text("DialogUI/text"));
            Game.Click("DialogUI/btn");
            Assert.Equal(new[] { "PvpUI" }, Game.OpenPanels());
        }
        // This allows at most 300 one-second waits and stops once isFighting clears, so a battle
        // that never ends fails the asserts below instead of looping forever.
        for (int i = 0; i < 300 && PvpPnl.Instance.isFighting; i++)
        {
            StandIn.Wait(1);
        }

        bool won = PvpPnl.Instance.winObj.activeSelf;
        Assert.NotEqual(won, PvpPnl.Instance.loseObj.activeSelf);
        Assert.True(Slots(won ? 2 : 1).All(s => s.isDeath));
        Assert.Equal(won ? 210 : 180, PlayInfo.Instance.cup);
        Game.Click(won ? "PvpUI/winBtn" : "PvpUI/loseBtn");
        Assert.Equal(new[] { "MainUI" }, Game.OpenPanels());
    }

    [Fact]
    public void AnAttackTakesItsDamageAddsTheSpecialOnlyOnAHitAndSparesTheDead()
    {
        Team();
        AgainstAnn();
        PvpPnl.ItemInfo target = Slots(2)[0];

        // Against hp 105, the first hit of 21 leaves 84 (fill 0.8). With specialDamagePer 100 the
        // next call removes 42, the attack plus a special of 21, leaving 42 (fill 0.4). 42 more
        // kills the slot, and a further hit leaves the fill at 0.
        target.Attack(Hit(21, -1));
        target.Damage();
        Assert.Equal(0.8f, target.hpAmount.fillAmount, 3);

        target.Attack(Hit(21, 100));
        target.Damage();
        Assert.Equal(0.4f, target.hpAmount.fillAmount, 3);
        Assert.False(target.isDeath);

        target.Attack(Hit(42, -1));
        target.Damage();
        Assert.True(target.isDeath);
        target.Attack(Hit(42, -1));
        target.Damage();
        Assert.Equal(0f, target.hpAmount.fillAmount, 3);
    }

    [Fact]
    public void AnAttackerFacingADeadOrEmptySlotHitsTheFirstLivingOne()
    {
        Team();
        AgainstAnn();
        PvpPnl.ItemInfo[] enemies = Slots(2);
        enemies[0].isDeath = true;
        enemies[1].Hide();
        foreach (PvpPnl.ItemInfo slot in Slots(1))
        {
            slot.cfgSpriteLevelUp = Hit(10, -1);
        }

        // Enemy 0 is dead and enemy 1 hidden, so only enemy 2 (hp 100) can be hit. A fill of 0.7
        // after 2.5 seconds means 30 damage, three hits of 10, while enemy 0 stays full.
        Game.Click("PvpUI/FightBtn");
        StandIn.Wait(2.5f);

        Assert.Equal(0.7f, enemies[2].hpAmount.fillAmount, 3);
        Assert.Equal(1f, enemies[0].hpAmount.fillAmount);
    }

    [Fact]
    public void BothSidesFallingIsAWinThatPaysAndRemovesTheTappedTrainerWhileALossCostsMedals()
    {
        Team();
        Entity trainer = HostInput.Entities().First(e => e.rayType == RayType.Monster);
        HostInput.Tap(HostInput.EntityName(trainer));
        StandIn.Wait(0.5f);
        Assert.Equal(new[] { "PvpUI" }, Game.OpenPanels());
        // With every slot on both sides dead, the battle must still count as a win.
        foreach (PvpPnl.ItemInfo slot in Slots(1).Concat(Slots(2)))
        {
            slot.isDeath = true;
        }

        Game.Click("PvpUI/FightBtn", 5);

        Assert.True(PvpPnl.Instance.winObj.activeSelf);
        // After this win, cup reads 220 and yaoshui 100, the tapped trainer compares equal to
        // null, and it is gone from the saved Ann_entities string.
        Assert.Equal(new[] { 220, 100 }, new[] { PlayInfo.Instance.cup, PlayInfo.Instance.yaoshui });
        Assert.True(trainer == null);
        Assert.DoesNotContain("Monster", PlayerPrefs.GetString("Ann_entities"));

        Game.Click("PvpUI/winBtn");
        Game.Click("MainUI/pvpBtn");
        foreach (PvpPnl.ItemInfo slot in Slots(1))
        {
            slot.isDeath = true;
        }
        Game.Click("PvpUI/FightBtn", 5);

        Assert.True(PvpPnl.Instance.loseObj.activeSelf);
        // Only the player's side dead is a loss: across this second battle cup drops from 220 to
        // 200, and yaoshui stays 100.
        Assert.Equal(new[] { 200, 100 }, new[] { PlayInfo.Instance.cup, PlayInfo.Instance.yaoshui });
    }

    [Fact]
    public void TwoAgainstTwoLeavesTheHiddenSlotsOutAndEnds()
    {
        TeamTests.Map(1, 2);
        PlayInfo.Instance.ChangeSprite(1, 1);
        PlayInfo.Instance.ChangeSprite(2, 2);
        PnlMgr.Instance.Open(UIPnlName.PvpUI, new CfgMonsters { name = "Trainer Two", spritesInfo = "1_1;2_1" });
        StandIn.Wait(0.5f);
        // spritesInfo names two sprites; with both of them dead, the fight must end in a win while
        // the third slots stay hidden.
        Slots(2)[0].isDeath = Slots(2)[1].isDeath = true;

        Game.Click("PvpUI/FightBtn", 5);

        Assert.True(PvpPnl.Instance.winObj.activeSelf);
    }

    [Fact]
    public void AWinsHappyLoopOutlastsAPendingAttackReset()
    {
        Team();
        AgainstAnn();
        AnimationMgr anim = Slots(1)[0].pet.GetComponent<AnimationMgr>();

        anim.PlayFighting();
        anim.PlayHappyLoop();
        // Waits half a second past AnimationMgr.攻击动画时长, so whatever PlayFighting left pending has
        // come due; the controller must still be 开心动画.
        StandIn.Wait(AnimationMgr.攻击动画时长 + 0.5f);

        Assert.Equal(anim.开心动画, anim.GetComponent<Animator>().runtimeAnimatorController);
    }
}
