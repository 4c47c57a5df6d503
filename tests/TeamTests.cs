/*
 * Drives the team panel through clicks and checks the player data behind it. Map boots a game with
 * a fixed random seed, player Ann, hero 1 and the given creatures caught, then clicks the loading
 * panel's clickObj. OpenTeam goes from the main panel's box button through the shop to the team
 * panel, and Change selects an item and presses change. The tests cover seats, the three-seat
 * limit, level-up costs in copies and potion, and saving caught creatures under the player's name
 * for reload after a restart.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TeamTests
{
    /// <summary>Boots a player Ann with hero 1 and the given creatures caught, on the map.</summary>
    internal static void Map(params int[] caught)
    {
        Game.Boot();
        // The fixed seed makes any random choice repeat from run to run.
        UnityEngine.Random.InitState(1);
        PlayInfo.Instance.SaveName("Ann");
        PlayInfo.Instance.heros = ConfigMgr.Instance.GetCfgHeros(1);
        // An id given twice, as in Map(1, 1), saves a second copy, so its count becomes 2.
        foreach (int id in caught)
        {
            PlayInfo.Instance.SaveSpriteInfo(ConfigMgr.Instance.GetcfgSprite(id));
        }
        Game.Click("LoadingUI/clickObj");
    }

    static void OpenTeam()
    {
        Game.Click("MainUI/boxBtn");
        Game.Click("ShopUI/BuZhenBtn");
    }

    /// <summary>
    /// On a caughtObj item this seats the creature in the first free seat; on a battleTeamObj item
    /// it takes it out.
    /// </summary>
    static void Change(string item)
    {
        Game.Click("BattleTeamUI/" + item);
        Game.Click("BattleTeamUI/changeBtn");
    }

    static SpriteData Sprite(int id)
    {
        return PlayInfo.Instance.spriteDatas[id];
    }

    [Fact]
    public void ShopTeamButtonShowsCaughtAndNotCaughtAndChangeSeatsACreature()
    {
        Map(1, 2);
        OpenTeam();

        Assert.Equal(new[] { "BattleTeamUI" }, Game.OpenPanels());
        // Two caught out of six creatures: the four not-caught labels below make up the rest.
        Assert.Equal("Caught:2/6", Game.Text("BattleTeamUI/caughtlable"));
        Assert.Equal("Triceratops", Game.Text("BattleTeamUI/caughtObj/Item1/rareName"));
        Assert.Equal("+1/2", Game.Text("BattleTeamUI/caughtObj/Item1/count"));
        var notCaught = HostInput.Find("BattleTeamUI/notCaughtObj").GetComponentsInChildren<UILabel>().Select(l => l.text);
        // Not-caught names follow id order 3 to 6.
        Assert.Equal(new[] { "Stegosaurus", "Brachiosaurus", "Pteranodon", "Ankylosaurus" }, notCaught);

        Change("caughtObj/Item1");

        Assert.Equal(1, Sprite(1).battle);
        Assert.Equal("Triceratops", Game.Text("BattleTeamUI/battleTeamObj/Item1/rareName"));
        // The caught list shows only unseated creatures, so seating id 1 moves Raptor, id 2, up to
        // Item1.
        Assert.Equal("Raptor", Game.Text("BattleTeamUI/caughtObj/Item1/rareName"));
    }

    [Fact]
    public void SeatsFollowBattleIndexChangeFillsTheFirstFreeOneRefusesAFourthAndTakesOut()
    {
        Map(1, 2, 3, 4);
        // ChangeSprite sets a creature's seat directly: id 1 to seat 3, id 3 to seat 1.
        PlayInfo.Instance.ChangeSprite(1, 3);
        PlayInfo.Instance.ChangeSprite(3, 1);
        OpenTeam();

        Assert.Equal("Stegosaurus", Game.Text("BattleTeamUI/battleTeamObj/Item1/rareName"));
        Assert.Equal("Triceratops", Game.Text("BattleTeamUI/battleTeamObj/Item3/rareName"));
        // Brachiosaurus is type 2, rare, as everywhere else.
        Assert.Equal("rare", HostInput.Find("BattleTeamUI/caughtObj/Item2/rare").GetComponent<UISprite>().spriteName);
        // Seat 2 is empty, so no Item2 exists and Find throws.
        Assert.Throws<System.ArgumentException>(() => HostInput.Find("BattleTeamUI/battleTeamObj/Item2"));

        // Item1 is Raptor, id 2, placed in seat 2, the only free one.
        Change("caughtObj/Item1");
        Assert.Equal(2, Sprite(2).battle);

        // Item1 is now id 4; with seats 1 to 3 taken the change is refused.
        Change("caughtObj/Item1");
        Assert.Equal("Battle Seats FULL", Game.Text("DialogUI/text"));
        Assert.Equal(0, Sprite(4).battle);
        Game.Click("DialogUI/btn");

        // Seat 1 holds id 3; taking it out returns it to the caught list ahead of id 4.
        Change("battleTeamObj/Item1");
        Assert.Equal(0, Sprite(3).battle);
        Assert.Equal(new[] { 1, 2 }, PlayInfo.Instance.GetBattleTeamSpriteDatas(true).Select(s => s.cfgSprite.id));
        Assert.Equal("Stegosaurus", Game.Text("BattleTeamUI/caughtObj/Item1/rareName"));
    }

    [Fact]
    public void LevelUpShortOfCopiesOpensInfoWhereTrainChecksCopiesThenPotion()
    {
        Map(1);
        OpenTeam();
        Game.Click("BattleTeamUI/caughtObj/Item1");
        // With one copy the level-up button opens the info panel instead of levelling.
        Game.Click("BattleTeamUI/upLevelBtn");

        Assert.Equal(new[] { "SpriteInfoUI" }, Game.OpenPanels());
        Assert.Equal("105", Game.Text("SpriteInfoUI/health"));
        Assert.Equal("24", Game.Text("SpriteInfoUI/damage"));
        Assert.Equal("300", Game.Text("SpriteInfoUI/train"));
        Game.Click("SpriteInfoUI/trainBtn");
        // No potion has been set, yet the copies message comes first, so copies are checked before
        // potion.
        Assert.Equal("Not enough Dinosaurs", Game.Text("DialogUI/text"));
        Game.Click("DialogUI/btn");

        PlayInfo.Instance.SaveSpriteInfo(ConfigMgr.Instance.GetcfgSprite(1));
        // 299 is one short of the 300 shown on the train label.
        PlayInfo.Instance.yaoshui = 299;
        Game.Click("SpriteInfoUI/trainBtn");
        Assert.Equal("Not enough Potion", Game.Text("DialogUI/text"));
        Game.Click("DialogUI/btn");

        PlayInfo.Instance.yaoshui = 300;
        Game.Click("SpriteInfoUI/trainBtn");
        Assert.Equal("2", Game.Text("SpriteInfoUI/level"));
        Assert.Equal("+1/3", Game.Text("SpriteInfoUI/count"));
        Assert.Equal("150", Game.Text("SpriteInfoUI/health"));

        Game.Click("SpriteInfoUI/closeBtn");
        Assert.Equal(new[] { "BattleTeamUI" }, Game.OpenPanels());
        Assert.Equal("2", Game.Text("BattleTeamUI/caughtObj/Item1/rare/level"));
    }

    [Fact]
    public void LevelUpSpendsTheNextLevelsCostKeepsTheRemainderAndStopsAtTheLastLevel()
    {
        Map(1, 1);
        PlayInfo.Instance.yaoshui = 300;
        Assert.True(Sprite(1).IsUpLevel);
        OpenTeam();
        Game.Click("BattleTeamUI/caughtObj/Item1");
        // With two copies and 300 potion the button levels up in place and the team panel stays
        // open.
        Game.Click("BattleTeamUI/upLevelBtn");

        Assert.Equal(new[] { "BattleTeamUI" }, Game.OpenPanels());
        Assert.Equal("2", Game.Text("BattleTeamUI/caughtObj/Item1/rare/level"));
        Assert.Equal(1, Sprite(1).spriteCount);
        Assert.Equal(0, PlayInfo.Instance.yaoshui);

        Sprite(1).spriteCount = 5;
        PlayInfo.Instance.yaoshui = 599;
        Assert.False(Sprite(1).IsUpLevel);
        // 599 fails and 700 passes, and 100 is left after 700, so the level 3 potion cost is 600.
        PlayInfo.Instance.yaoshui = 700;
        Assert.True(Sprite(1).IsUpLevel);
        PlayInfo.Instance.LevelUpSprite(1);
        Assert.Equal(new[] { 3, 2, 100 }, new[] { Sprite(1).level, Sprite(1).spriteCount, PlayInfo.Instance.yaoshui });

        Assert.False(Sprite(1).IsUpLevel);
        Assert.True(Sprite(1).IsFullLevel);
        // At the full level LevelUpSprite leaves the level unchanged.
        PlayInfo.Instance.LevelUpSprite(1);
        Assert.Equal(3, Sprite(1).level);

        // At the last level the info shows the current level's row.
        Game.Click("BattleTeamUI/ColseBtn");
        OpenTeam();
        Game.Click("BattleTeamUI/caughtObj/Item1");
        Game.Click("BattleTeamUI/upLevelBtn");
        Assert.Equal("195", Game.Text("SpriteInfoUI/health"));
        Assert.Equal("+2/3", Game.Text("SpriteInfoUI/count"));
    }

    [Fact]
    public void CaughtCreaturesAreSavedAsIdCountLevelBattleAndLoadedAfterARestart()
    {
        Map(1, 1, 2);
        PlayInfo.Instance.ChangeSprite(2, 3);

        // Each creature is stored as id*count*level*battle followed by a tab, under the player's
        // name plus "_spriteInfo"; id 2 sits in seat 3.
        Assert.Equal("1*2*1*0\t2*1*1*3\t", PlayerPrefs.GetString("Ann_spriteInfo"));

        // The entry "5*4" gives only id and count; it loads with level 1 and no seat.
        PlayerPrefs.SetString("Ann_spriteInfo", "1*2*1*0\t2*1*2*3\t5*4\t");
        Game.Restart();

        // 7 is the sum of the copies: 2 + 1 + 4.
        Assert.Equal(7, PlayInfo.Instance.countsprites);
        Assert.Equal(new[] { 1, 2, 3 }, new[] { Sprite(2).spriteCount, Sprite(2).level, Sprite(2).battle });
        Assert.Equal(new[] { 4, 1, 0 }, new[] { Sprite(5).spriteCount, Sprite(5).level, Sprite(5).battle });
        Assert.Equal(new[] { 3, 4, 6 }, PlayInfo.Instance.GetNotCaught().Select(c => c.id));
    }
}
