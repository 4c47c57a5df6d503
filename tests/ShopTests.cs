/*
 * Tests the shop panels and settings, reached from the map through MainUI/boxBtn, along with the
 * dialog panel's callback. Prices and rewards are checked through PlayInfo after each purchase.
 * Music and sound settings are checked for each player and across restarts. OnMap is shared with
 * BuildingTests. It gives a named player with hero 1 on the map.
 */
using System.Linq;
using AppodealAds.Unity.Api;
using UnityEngine;
using Xunit;

public class ShopTests
{
    // A named player with a hero, on the map.
    internal static void OnMap(string name = "Ann")
    {
        Game.Boot();
        PlayInfo.Instance.SaveName(name);
        PlayInfo.Instance.heros = ConfigMgr.Instance.GetCfgHeros(1);
        PlayInfo.Instance.SaveInfo();
        Game.Click("LoadingUI/clickObj");
    }

    static AudioSource Source(bool music)
    {
        // The music source is taken to be the looping one and the sound source a non-looping one.
        return StandIn.All<AudioSource>().First(a => a.loop == music);
    }

    [Fact]
    public void ShopHubOpensItsShopsAndSettingsAndGivesFreeBalls()
    {
        OnMap();
        Game.Click("MainUI/boxBtn");
        Game.Click("ShopUI/SettingBtn");
        Assert.Equal("Music: on", Game.Text("ShopUI/musicOffBtn/Lable"));
        Assert.Equal("Sounds: on", Game.Text("ShopUI/soundsOffBtn/Lable"));
        Game.Click("ShopUI/setttingOkBtn");

        Game.Click("ShopUI/GoldShopBtn");
        Game.Click("GoldShopUI/Item1/playBtn");
        Assert.Equal("Win 10 gold", Game.Text("DialogUI/text"));
        // Watching an ad in the gold shop gives 10 gold.
        Assert.Equal("10", Game.Text("GoldShopUI/goldNum"));
        Game.Click("DialogUI/btn");
        Game.Click("GoldShopUI/ColseBtn");
        // Closing the gold shop returns to MainUI.
        Assert.Equal(new[] { "MainUI" }, Game.OpenPanels());

        Game.Click("MainUI/boxBtn");
        Game.Click("ShopUI/OtherShopBtn");
        Game.Click("OtherShopUI/Item1/playBtn");
        Assert.Equal("Pay success", Game.Text("DialogUI/text"));
        // Item1 goes through with the 10 gold won, setting yaoshui to 100.
        Assert.Equal(100, PlayInfo.Instance.yaoshui);
        Game.Click("DialogUI/btn");
        Game.Click("OtherShopUI/ColseBtn");
        // Closing the other shop returns to ShopUI, not MainUI.
        Assert.Equal(new[] { "ShopUI" }, Game.OpenPanels());

        Game.Click("ShopUI/GetFreeCubes");
        Assert.Equal("Ball + 3", Game.Text("DialogUI/text"));
        // The 5 starting balls plus 3 make 8.
        Assert.Equal(8, PlayInfo.Instance.boxNum);
    }

    [Fact]
    public void GoldBuysEachItemUntilTooLittleIsLeftAndNeverGoesBelowZero()
    {
        OnMap();
        PlayInfo.Instance.GoldNum = 45;
        Game.Click("MainUI/boxBtn");
        Game.Click("ShopUI/OtherShopBtn");

        Game.Click("OtherShopUI/Item2/playBtn");
        Game.Click("DialogUI/btn");
        // Item2 costs 20 and gives 5 balls (45 → 25, 5 → 10). Item3 costs 15 and gives one bait
        // (25 → 10, 1 → 2).
        Assert.Equal((25, 10), (PlayInfo.Instance.GoldNum, PlayInfo.Instance.boxNum));
        Game.Click("OtherShopUI/Item3/playBtn");
        Game.Click("DialogUI/btn");
        Assert.Equal((10, 2), (PlayInfo.Instance.GoldNum, PlayInfo.Instance.lure));

        Game.Click("OtherShopUI/Item2/playBtn");
        Assert.Equal("Not enough gold，Watch AD to win", Game.Text("DialogUI/text"));
        Game.Click("DialogUI/btn");
        // With 10 gold Item2 is refused, and nothing changes.
        Assert.Equal((10, 10), (PlayInfo.Instance.GoldNum, PlayInfo.Instance.boxNum));

        Game.Click("OtherShopUI/Item1/playBtn");
        // Item1 with 10 left still goes through and leaves 0, never a negative count.
        Assert.Equal((0, 100), (PlayInfo.Instance.GoldNum, PlayInfo.Instance.yaoshui));
        Assert.Equal("0", Game.Text("OtherShopUI/goldNum"));
    }

    [Fact]
    public void WithNoAdLoadedTheAdItemsGiveNothing()
    {
        OnMap();
        Appodeal.Loaded = false;
        Game.Click("MainUI/boxBtn");
        Game.Click("ShopUI/GetFreeCubes");
        Game.Click("ShopUI/GoldShopBtn");
        Game.Click("GoldShopUI/Item2/playBtn");

        Assert.Equal(new[] { "GoldShopUI" }, Game.OpenPanels());
        // With no ad loaded, neither ad item gives anything or opens a dialog.
        Assert.Equal((0, 5), (PlayInfo.Instance.GoldNum, PlayInfo.Instance.boxNum));
    }

    [Fact]
    public void MusicAndSoundsOffAreKeptPerPlayer()
    {
        OnMap();
        Game.Click("MainUI/boxBtn");
        Game.Click("ShopUI/SettingBtn");
        Game.Click("ShopUI/musicOffBtn/Lable");
        Game.Click("ShopUI/soundsOffBtn/Lable");
        Assert.False(Source(true).isPlaying);
        int played = Source(false).played.Count;
        Game.Click("ShopUI/setttingOkBtn");
        // Once sounds are off, the ok click plays no sound.
        Assert.Equal(played, Source(false).played.Count);

        Game.Restart();
        Assert.False(Source(true).isPlaying);
        Game.Click("LoadingUI/clickObj");
        Game.Click("MainUI/boxBtn");
        Game.Click("ShopUI/SettingBtn");
        // After a restart music stays off, and the label now sits under musicNoBtn.
        Assert.Equal("Music: off", Game.Text("ShopUI/musicNoBtn/Lable"));
        Assert.Empty(Source(false).played);

        PlayInfo.Instance.PlayName = "Bob";
        Game.Restart();
        Assert.Equal("main", Source(true).clip.name);
        Assert.True(Source(true).isPlaying);
        Game.Click("LoadingUI/clickObj");
        // A different name has its own settings, so music plays again and the click plays the
        // button sound.
        Assert.Equal(new[] { "btn" }, Source(false).played);
    }

    [Fact]
    public void DialogShowsItsTextAndRunsItsCallbackOnBeingClosed()
    {
        OnMap();
        Game.Click("MainUI/pvpBtn");
        Assert.Equal("Caught 3 Dinosaurs first!", Game.Text("DialogUI/text"));
        Game.Click("DialogUI/btn");
        Assert.Equal(new[] { "BattleTeamUI" }, Game.OpenPanels());

        foreach (CfgSprites cfg in ConfigMgr.Instance.GetCfgSprites().Take(3))
        {
            PlayInfo.Instance.SaveSpriteInfo(cfg);
            PlayInfo.Instance.ChangeSprite(cfg.id, 1);
        }
        Game.Click("BattleTeamUI/ColseBtn");
        Game.Click("MainUI/pvpBtn");
        Game.Click("PvpUI/helpBtn");
        // Once three dinosaurs are on the team, pvp opens and its help text can be shown.
        Assert.Contains("Put three caught dinosaurs", Game.Text("HelpUI/text"));
        Game.Click("HelpUI/btn");
        // Closing help returns to PvpUI.
        Assert.Equal(new[] { "PvpUI" }, Game.OpenPanels());
    }

    [Fact]
    public void DialogCallbackRunsOnceEvenOnADoubleTapOrAReopen()
    {
        Game.Boot();
        int runs = 0;
        // The callback is passed with the text when the dialog opens.
        PnlMgr.Instance.Open(UIPnlName.DialogUI, "A", (System.Action)(() => runs++));
        StandIn.Step();
        HostInput.Click("DialogUI/btn");
        HostInput.Click("DialogUI/btn");
        StandIn.Step();
        PnlMgr.Instance.Open(UIPnlName.DialogUI, "B");
        Game.Click("DialogUI/btn");

        // A double tap runs the callback once, and a dialog reopened with other text and no
        // callback does not run the first one again.
        Assert.Equal(1, runs);
        Assert.Equal(new[] { "LoadingUI" }, Game.OpenPanels());
    }
}
