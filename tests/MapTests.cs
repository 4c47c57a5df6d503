/*
 * Tests the map screen: hub counters, bait, the watch and pvp buttons, and how entities are
 * spawned and tapped. It also covers the ordered checks on a trainer challenge and its daily
 * count, the lure box, and the text form entities are saved in. OnMap seeds the random state after
 * Boot and before the click that builds the map, so the starting entities repeat for a given seed.
 * Put empties the map and places one chosen entity at an offset from the avatar, so distance
 * checks can be tested exactly.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests
{
    // A named player with the first hero, on the map.
    static void OnMap(int seed = 1)
    {
        Game.Boot();
        UnityEngine.Random.InitState(seed);
        PlayInfo.Instance.SaveName("Ann");
        PlayInfo.Instance.heros = ConfigMgr.Instance.GetCfgHeros(1);
        PlayInfo.Instance.SaveInfo();
        Game.Click("LoadingUI/clickObj");
    }

    static Entity[] Entities()
    {
        return HostInput.Entities().ToArray();
    }

    static float Dist(Entity e)
    {
        return Vector3.Distance(e.transform.position, PlayerControl.Instance.follow.transform.position);
    }

    static void Tap(Entity e)
    {
        StandIn.Tap(PlayerControl.Instance.mainCamera.WorldToScreenPoint(e.transform.position));
        StandIn.Wait(0.5f);
    }

    static string Dialog()
    {
        // This reads the dialog text and then closes it, so the next tap is not blocked by an open
        // dialog.
        string text = Game.Text("DialogUI/text");
        Game.Click("DialogUI/btn");
        return text;
    }

    // An empty map with one entity of that table row at (x, 0, z) from the avatar.
    static Entity Put(RayType type, int id, float x, float z, bool clear = true)
    {
        if (clear)
        {
            foreach (Entity e in Entities()) HerosControl.Instance.RemoveModel(e);
            // One frame lets the removals take effect before the new entity is created.
            StandIn.Step();
        }
        // Only Pet reads the sprite table; every other type, Player included, reads the monster
        // table.
        Config cfg = type == RayType.Pet ? (Config)ConfigMgr.Instance.GetcfgSprite(id) : ConfigMgr.Instance.GetCfgMonstersDic(id);
        string preName = cfg is CfgSprites ? ((CfgSprites)cfg).preName : ((CfgMonsters)cfg).preName;
        Vector3 pos = PlayerControl.Instance.follow.transform.position + new Vector3(x, 0, z);
        return HerosControl.Instance.CreateModel(preName, pos, type, cfg);
    }

    static void Team()
    {
        for (int id = 1; id <= 3; id++)
        {
            // Saving sprites 1 to 3 and placing each one gives the player the three caught
            // dinosaurs that pvp and trainer challenges require.
            PlayInfo.Instance.SaveSpriteInfo(ConfigMgr.Instance.GetcfgSprite(id));
            PlayInfo.Instance.ChangeSprite(id, id);
        }
    }

    [Fact]
    public void HubShowsCountersSpendsBaitGivesBallsAndSendsToTheTeam()
    {
        OnMap();
        // A new player starts with 200 in MainUI/gold, 5 balls and 1 bait.
        Assert.Equal(new[] { "200", "5", "1" }, new[] { Game.Text("MainUI/gold"), Game.Text("MainUI/qiu"), Game.Text("MainUI/luretxt") });
        int before = Entities().Length;

        Game.Click("MainUI/lureBtn");
        Assert.Equal("0", Game.Text("MainUI/luretxt"));
        // The bait adds three pets within 40 of the avatar. Skip(before) relies on new entities
        // being listed after the old ones.
        Assert.Equal(3, Entities().Skip(before).Count(e => e is Pet && Dist(e) <= 40));
        Game.Click("MainUI/lureBtn");
        Assert.Equal("No Bait", Dialog());
        // With no bait left, the second press spawns nothing.
        Assert.Equal(before + 3, Entities().Length);

        Game.Click("MainUI/watchBtn");
        Assert.Equal("Ball + 3", Dialog());
        // Three balls are added to the 5 already held, giving 8.
        Assert.Equal("8", Game.Text("MainUI/qiu"));

        Game.Click("MainUI/pvpBtn");
        Assert.Equal("Caught 3 Dinosaurs first!", Dialog());
        Assert.Equal(new[] { "BattleTeamUI" }, Game.OpenPanels());
    }

    [Fact]
    public void MapTapsAndDragReachTheGameAndTheMapComesBackAfterRestart()
    {
        OnMap();
        Entity[] start = Entities();
        // Seed 1 gives three pets in reach, one beyond 40, one Monster and one Player entity, the
        // lure box, with config id 1.
        Assert.Equal(3, start.Count(e => e is Pet && Dist(e) <= 40));
        Assert.Equal(1, start.Count(e => e is Pet && Dist(e) > 40));
        Assert.Single(start.OfType<Monster>());
        Assert.Equal(1, ((Player)start.Single(e => e is Player)).cfg.id);
        // The name labels must list the entities in the same order.
        Assert.Equal(start.Select(HostInput.EntityName),
            PnlMgr.Instance.monsterNamesObj.GetComponentsInChildren<UILabel>().Select(l => l.text));

        HostInput.Drag(30);
        StandIn.Wait(0.5f);
        // A 30 drag turns the player 30° about y and the pointer 30° about z.
        Assert.Equal(30f, PlayerControl.Instance.transform.eulerAngles.y, 2);
        Assert.Equal(30f, HostInput.Find("MainUI/pointer").transform.eulerAngles.z, 2);

        Tap(start.First(e => Dist(e) > 40));
        Assert.Equal("Too far", Dialog());
        Entity box = start.Single(e => e is Player);
        Tap(box);
        Assert.Equal("Lure + 1", Dialog());
        Assert.Equal("2", Game.Text("MainUI/luretxt"));
        Assert.DoesNotContain(box, Entities());

        // The snapshot is taken before the pet tap, so after a restart the tapped pet must still
        // be on the map along with the rest.
        string[] left = Entities().Select(e => e.ParseEntity()).ToArray();
        Tap(start.First(e => e is Pet && Dist(e) <= 40));
        Assert.Contains("CollectUI", Game.OpenPanels());

        Game.Restart();
        Game.Click("LoadingUI/clickObj");
        Assert.Equal(left, Entities().Select(e => e.ParseEntity()));
    }

    [Fact]
    public void TrainerChecksRunInOrderAndTheDayCountIsKept()
    {
        OnMap();
        Entity near = Put(RayType.Monster, 2, 0, 20);
        Entity far = Put(RayType.Monster, 3, 0, -50, false);

        // The network check comes before all other checks.
        Application.internetReachability = NetworkReachability.NotReachable;
        Tap(near);
        Assert.Equal("No network environment", Dialog());
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        // Three a day: the fourth is refused before the distance is looked at.
        HerosControl.Instance.challengeTimes = 3;
        Tap(far);
        Assert.Equal("3 Challenge Times in a day", Dialog());
        HerosControl.Instance.challengeTimes = 2;
        Tap(far);
        // At two challenges the far trainer gets past the count and is refused for distance.
        Assert.Equal("Too far", Dialog());
        Tap(near);
        Assert.Equal("Caugth 3 Dinosaurs first", Dialog());
        // A refusal for having no team leaves the count unchanged.
        Assert.Equal(2, HerosControl.Instance.challengeTimes);

        Team();
        Tap(near);
        Assert.Equal(new[] { "PvpUI" }, Game.OpenPanels());
        // Only a challenge that opens PvpUI adds one to the count.
        Assert.Equal(3, HerosControl.Instance.challengeTimes);

        Game.Restart();
        Game.Click("LoadingUI/clickObj");
        // The count survives a restart while the date stored under the player's challenge date key
        // stays the same.
        Assert.Equal(3, HerosControl.Instance.challengeTimes);
        PlayerPrefs.SetString("Ann_challengeDate", "20000101");
        Game.Restart();
        Game.Click("LoadingUI/clickObj");
        // With a different stored date, the next load starts the day's count at 0.
        Assert.Equal(0, HerosControl.Instance.challengeTimes);
    }

    [Fact]
    public void PvpChecksNetworkThenTeamThenMedalsAndChargesTen()
    {
        OnMap();
        PlayInfo.Instance.cup = 5;
        Application.internetReachability = NetworkReachability.NotReachable;
        Game.Click("MainUI/pvpBtn");
        Assert.Equal("No network environment", Game.Text("DialogUI/text"));
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Game.Click("MainUI/pvpBtn");
        Assert.Equal("Caught 3 Dinosaurs first!", Game.Text("DialogUI/text"));
        Team();
        Game.Click("MainUI/pvpBtn");
        // 5 medals is below the 10 needed; the team check passed first.
        Assert.Equal("Medal is not enough, catch dinosaur to win", Game.Text("DialogUI/text"));

        PlayInfo.Instance.cup = 10;
        Game.Click("MainUI/pvpBtn");
        // 10 medals are charged in full, leaving 0, and MainUI is replaced by PvpUI.
        Assert.Equal(0, PlayInfo.Instance.cup);
        Assert.Contains("PvpUI", Game.OpenPanels());
        Assert.DoesNotContain("MainUI", Game.OpenPanels());
    }

    [Fact]
    public void LureBoxGivesOneBaitWhenNearAndGoesEvenWithoutAnAd()
    {
        OnMap();
        Entity far = Put(RayType.Player, 1, 0, -50);
        Tap(far);
        Assert.Equal("Too far", Dialog());
        Entity box = Put(RayType.Player, 1, 0, 20, false);
        Tap(box);
        Assert.Equal("Lure + 1", Dialog());
        // The box is gone after the first tap, so the second tap gives nothing, and lure stays at
        // 2.
        Tap(box);
        Assert.Equal(2, PlayInfo.Instance.lure);
        Assert.Equal(new[] { far }, Entities());

        AppodealAds.Unity.Api.Appodeal.Loaded = false;
        box = Put(RayType.Player, 1, 0, 20, false);
        Tap(box);
        // With no ad loaded the box gives no bait but is still removed.
        Assert.Equal("Empty Lure Box", Dialog());
        Assert.Equal(2, PlayInfo.Instance.lure);
        Assert.Equal(new[] { far }, Entities());
    }

    [Fact]
    public void EntityStringsRoundTrip()
    {
        OnMap();
        Entity pet = Put(RayType.Pet, 4, 1.5f, -2.5f);
        // Saved form: type, table id, then the position in invariant-culture decimals.
        Assert.Equal("Pet_4_(1.5, 0, -2.5)", pet.ParseEntity());
        // Saves read the same on a device whose decimal separator is a comma, also in the older form.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // The older "0.0" form must load to the same position.
        Assert.Equal(new Vector3(1.5f, 0, -2.5f), Entity.LoadEntity("Pet_4_(1.5, 0.0, -2.5)").transform.position);
        foreach (string info in new[] { "Pet_4_(1.5, 0, -2.5)", "Monster_3_(-7, 0, 12)", "Player_1_(3, 0, 4)" })
        {
            Entity back = Entity.LoadEntity(info);
            Assert.Equal(info, back.ParseEntity());
            // The first part picks which Entity subclass is created.
            Assert.Equal(info.Split('_')[0], back.GetType().Name);
        }
        // An unknown type name loads as null.
        Assert.Null(Entity.LoadEntity("Ghost_1_(0.0, 0.0, 0.0)"));
    }
}
