/*
 * Tests the first-run path: the loading tap leads to name entry, hero choice or the map, depending
 * on what is saved. It also covers name checks and starting stock, hero prices in medals, the
 * profile panel, separate stock for each name, and the 3D hero displays that feed the choice
 * panel's items. Name and Pick go through the real panels with waits between clicks. Display finds
 * a hero's display root under UIModelDisplayMgr, so tests can follow it through hiding and
 * rebuilding.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class NewPlayerTests
{
    static void Name(string name)
    {
        Game.Click("LoadingUI/clickObj");
        HostInput.Type("ReNameUI/mInput", name);
        Game.Click("ReNameUI/okbtn");
    }

    static void Pick(string item)
    {
        Game.Click("SelectSkinUI/" + item);
        Game.Click("SelectSkinUI/okbtn");
    }

    static string Dialog()
    {
        string text = Game.Text("DialogUI/text");
        Game.Click("DialogUI/btn");
        return text;
    }

    static GameObject Display(string preName)
    {
        Transform root = UIModelDisplayMgr.Instance.transform.Find("ModelDisplay_" + preName);
        // A missing display, for example after it is destroyed, returns null instead of throwing.
        return root == null ? null : root.gameObject;
    }

    [Fact]
    public void LoadingTapRoutesByNameThenHeroAcrossRestarts()
    {
        Game.Boot();
        Game.Click("LoadingUI/clickObj");
        Assert.Equal(new[] { "ReNameUI" }, Game.OpenPanels());

        PlayInfo.Instance.SaveName("Ann");
        Game.Restart();
        Game.Click("LoadingUI/clickObj");
        // A saved name with no hero leads to hero choice, and a saved hero leads to the map.
        Assert.Equal(new[] { "SelectSkinUI" }, Game.OpenPanels());

        Pick("Item1");
        Game.Restart();
        Game.Click("LoadingUI/clickObj");
        Assert.Equal(new[] { "MainUI" }, Game.OpenPanels());
        Assert.Equal("Hero1", PlayerControl.Instance.follow.name);
    }

    [Fact]
    public void NameEntryRefusesEmptyGivesStockAndExitsToLoading()
    {
        Game.Boot();
        Game.Click("LoadingUI/clickObj");
        Game.Click("ReNameUI/exitbtn");
        Assert.Equal(new[] { "LoadingUI" }, Game.OpenPanels());
        Game.Click("LoadingUI/clickObj");

        Game.Click("ReNameUI/okbtn");
        Assert.Equal("Enter your name", Dialog());
        // An empty name is refused and nothing is saved.
        Assert.False(PlayInfo.Instance.IsName);

        HostInput.Type("ReNameUI/mInput", "Ann");
        Game.Click("ReNameUI/okbtn");
        Assert.Equal(new[] { "SelectSkinUI" }, Game.OpenPanels());
        Assert.Equal("200", Game.Text("SelectSkinUI/cuptxt"));
        // Stock is saved under keys prefixed with the player's name, starting at 5 balls and 1
        // bait.
        Assert.Equal(("Ann", 5, 1), (PlayerPrefs.GetString("PlayName"), PlayerPrefs.GetInt("Ann_boxnum"), PlayerPrefs.GetInt("Ann_lure")));
    }

    [Fact]
    public void HeroChoiceChecksThenChargesSavesAndBuildsTheAvatar()
    {
        Game.Boot();
        Name("Ann");
        Assert.Single(StandIn.All<SelectItem>());
        foreach (string preName in new[] { "Hero1", "Hero2", "Hero3" })
        {
            // Each display root has exactly two children; for Hero2 the second one is Explorer.
            Assert.Equal(1, Display(preName).transform.childCount - 1);
        }
        Assert.Equal("Explorer", Display("Hero2").transform.GetChild(1).name);

        Game.Click("SelectSkinUI/okbtn");
        // Confirming with no pick, and exiting before any hero is chosen, are each refused with a
        // dialog.
        Assert.Equal("Choose character", Dialog());
        Game.Click("SelectSkinUI/exitbtn");
        Assert.Equal("Choose your character", Dialog());

        var output = new StringWriter();
        TextWriter console = Console.Out;
        // The help button's OpenURL is printed to the console, so output is captured and restored
        // around that one click.
        Console.SetOut(output);
        Game.Click("SelectSkinUI/helpbtn");
        Console.SetOut(console);
        Assert.Contains("OpenURL: https://play.google.com/store/apps/dev", output.ToString());

        Pick("Item2");
        Assert.Equal(new[] { "MainUI" }, Game.OpenPanels());
        // Hero2 costs 100 of the 200 shown in MainUI/gold.
        Assert.Equal("100", Game.Text("MainUI/gold"));
        Assert.Equal(2, PlayerPrefs.GetInt("Ann_heroCfgId"));
        GameObject avatar = PlayerControl.Instance.follow.gameObject;
        Assert.Equal("Hero2", avatar.name);
        Assert.Same(avatar, Assert.Single(StandIn.All<MoveAvatar>()).avatarFigure);
        // The last child of the avatar is a ring clone added when the avatar is built.
        Assert.Equal("quan1(Clone)", avatar.transform.GetChild(avatar.transform.childCount - 1).name);
    }

    [Fact]
    public void ProfileShowsThePlayerAndReturnsToMapOrHeroChoice()
    {
        Game.Boot();
        Name("Ann");
        Pick("Item2");
        PlayInfo.Instance.SaveSpriteInfo(ConfigMgr.Instance.GetcfgSprite(1));

        Game.Click("MainUI/exitBtn");
        Assert.Equal(new[] { "SkinInfoUI" }, Game.OpenPanels());
        // With one sprite saved the sprite count reads 1/6.
        Assert.Equal(new[] { "Ann", "100", "100", "1/6" },
            new[] { Game.Text("SkinInfoUI/name"), Game.Text("SkinInfoUI/gold"), Game.Text("SkinInfoUI/cuptxt"), Game.Text("SkinInfoUI/spritetxt") });
        Assert.Equal("Explorer", HostInput.Find("SkinInfoUI/mbj/Explorer").name);

        Game.Click("SkinInfoUI/exitBtn");
        Assert.Equal(new[] { "MainUI" }, Game.OpenPanels());
        Assert.Equal("Hero2", PlayerControl.Instance.follow.name);
        // Coming back from the profile does not add a second Follow.
        Assert.Single(StandIn.All<Follow>());

        Game.Click("MainUI/exitBtn");
        Game.Click("SkinInfoUI/skinBtn");
        Assert.Equal(new[] { "SelectSkinUI" }, Game.OpenPanels());
        Assert.Equal("100", Game.Text("SelectSkinUI/cuptxt"));
    }

    [Fact]
    public void MedalCheckSkipsTheFirstHeroAndGuardsLaterOnes()
    {
        Game.Boot();
        Name("Ann");
        Pick("Item3");
        // The first pick skips the medal check, so Hero3 takes 200 down to −100.
        Assert.Equal(-100, PlayInfo.Instance.cup);

        PlayInfo.Instance.cup = 99;
        Game.Click("MainUI/exitBtn");
        Game.Click("SkinInfoUI/skinBtn");
        Pick("Item2");
        Assert.Equal("Not enough Medal", Dialog());
        // At 99 medals Hero2 is refused, and neither the medals nor the saved hero change.
        Assert.Equal((99, 3), (PlayInfo.Instance.cup, PlayerPrefs.GetInt("Ann_heroCfgId")));

        PlayInfo.Instance.cup = 100;
        Pick("Item2");
        Assert.Equal(new[] { "MainUI" }, Game.OpenPanels());
        // At exactly 100 it goes through and leaves 0.
        Assert.Equal((0, 2), (PlayInfo.Instance.cup, PlayerPrefs.GetInt("Ann_heroCfgId")));
    }

    [Fact]
    public void EachNameKeepsItsOwnStockAndHero()
    {
        Game.Boot();
        Name("Ann");
        Pick("Item2");
        PlayInfo.Instance.SaveName("Bo");
        // SaveName gives a new name the starting stock: 200 cup, 5 balls, 1 bait.
        Assert.Equal((200, 5, 1), (PlayInfo.Instance.cup, PlayInfo.Instance.boxNum, PlayInfo.Instance.lure));
        PlayInfo.Instance.lure = 4;

        PlayInfo.Instance.PlayName = "Ann";
        // Setting PlayName alone switches to Ann's saved values.
        Assert.Equal((100, 1), (PlayInfo.Instance.cup, PlayInfo.Instance.lure));
        PlayInfo.Instance.SaveName("Ann");
        // SaveName on a name that already exists writes the starting cup again, 200.
        Assert.Equal(200, PlayInfo.Instance.cup);

        PlayInfo.Instance.PlayName = "Bo";
        Game.Restart();
        Assert.Null(PlayInfo.Instance.heros);
        // After a restart as Bo, Bo's bait of 4 is kept, and with no hero the loading tap goes to
        // hero choice.
        Assert.Equal(4, PlayInfo.Instance.lure);
        Game.Click("LoadingUI/clickObj");
        Assert.Equal(new[] { "SelectSkinUI" }, Game.OpenPanels());
    }

    [Fact]
    public void DisplaysStayAttachedThroughChoiceAndAreRebuiltAfterExit()
    {
        Game.Boot();
        Name("Ann");
        GameObject first = Display("Hero1");
        UIFBXDisplaySprite item = HostInput.Find("SelectSkinUI/Item1").GetComponent<UIFBXDisplaySprite>();
        Camera camera = first.GetComponentInChildren<Camera>();
        Assert.True(first.activeInHierarchy && camera.enabled);
        // The display camera draws into the texture that the choice item shows.
        Assert.Same(camera.targetTexture, item.mainTexture);

        Pick("Item1");
        // After a pick the display is hidden, and reopening hero choice shows it again.
        Assert.False(first.activeInHierarchy);
        Game.Click("MainUI/exitBtn");
        Game.Click("SkinInfoUI/skinBtn");
        Assert.True(first.activeInHierarchy && camera.enabled);

        Texture texture = camera.targetTexture;
        Game.Click("SelectSkinUI/exitbtn");
        Assert.Equal(new[] { "SkinInfoUI" }, Game.OpenPanels());
        // Exiting hero choice destroys the display and its texture, and reopening builds new ones.
        Assert.True(first == null && Display("Hero1") == null && texture == null);

        Game.Click("SkinInfoUI/skinBtn");
        GameObject again = Display("Hero1");
        item = HostInput.Find("SelectSkinUI/Item1").GetComponent<UIFBXDisplaySprite>();
        camera = again.GetComponentInChildren<Camera>();
        Assert.True(again.activeInHierarchy && camera.enabled);
        Assert.Same(camera.targetTexture, item.mainTexture);

        // SelectItem binds each display twice (BindUIFBXSprite, then Bind), so one unbind keeps it shown.
        item.UnBind();
        Assert.True(again.activeSelf && camera.enabled);
        UIModelDisplayMgr.Instance.UnbindUIFBXSprite("Hero1");
        // Only the manager's unbind, the second release, hides the display and turns its camera
        // off.
        Assert.False(again.activeSelf || camera.enabled);
    }
}
