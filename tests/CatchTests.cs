/*
 * Drives the catch view opened by tapping the nearest pet on the map. It covers throws spending
 * balls until a catch and the congrats pay-out. It covers the watch button that refills balls at
 * zero, and the three conditions a trigger entry needs before it counts as a catch. It also covers
 * the screenshot and the AR background switch. OpenCatch fixes the random seed before the map is
 * built, so the pets' placement and the throw rolls repeat on every run.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CatchTests
{
    // A named player with a hero on the map, then a tap on the nearest dinosaur.
    static Pet OpenCatch(int balls = 5)
    {
        PlayInfo.Instance.SaveName("Ann");
        PlayInfo.Instance.heros = ConfigMgr.Instance.GetCfgHeros(1);
        PlayInfo.Instance.SaveInfo();
        // boxNum is set after SaveInfo; the catch view's ball label reads this value.
        PlayInfo.Instance.boxNum = balls;
        UnityEngine.Random.InitState(3); // the map's set and the rolls
        Game.Click("LoadingUI/clickObj");
        return TapNearest();
    }

    static Pet TapNearest()
    {
        Vector3 avatar = PlayerControl.Instance.follow.transform.position;
        // This picks the nearest Pet component to the avatar, searching all of them rather than
        // only map entities.
        Pet pet = StandIn.All<Pet>().OrderBy(p => Vector3.Distance(p.transform.position, avatar)).First();
        StandIn.Tap(PlayerControl.Instance.mainCamera.WorldToScreenPoint(pet.transform.position));
        StandIn.Wait(0.5f);
        return pet;
    }

    static bool Shown(string path)
    {
        // HostInput.Find reports a missing or hidden path by throwing ArgumentException, and this
        // turns that into false.
        try { HostInput.Find(path); return true; }
        catch (ArgumentException) { return false; }
    }

    [Fact]
    public void ThrowsUntilACatchThenCongratsPaysAndReturnsToTheMap()
    {
        Game.Boot();
        Pet pet = OpenCatch();
        string name = ((CfgSprites)pet.cfg).name;
        Assert.Equal(name, Game.Text("CollectUI/name"));
        Assert.Equal("5", Game.Text("CollectUI/boxNum"));

        UILabel caught = HostInput.Find("CollectUI/CaughtLable").GetComponent<UILabel>();
        HostInput.Throw();
        // Each throw spends one ball, so 5 becomes 4.
        Assert.Equal(4, PlayInfo.Instance.boxNum);
        // The loop stops at a catch or when the balls run out; with seed 3 a catch comes first.
        while (caught.text == string.Empty && PlayInfo.Instance.boxNum > 0)
            HostInput.Throw();
        Assert.Equal(name + " is caught", caught.text);
        Assert.DoesNotContain(pet, StandIn.All<Pet>());
        int left = PlayInfo.Instance.boxNum;
        // Once a catch has happened, a further throw spends no ball.
        HostInput.Throw(); // the caught ball is not thrown again
        Assert.Equal(left, PlayInfo.Instance.boxNum);

        Assert.Equal(new[] { "CongratsUI" }, Game.OpenPanels());
        Assert.Equal(name, Game.Text("CongratsUI/name"));
        Game.Click("CongratsUI/okbtn");
        Assert.Equal(new[] { "MainUI" }, Game.OpenPanels());
        // The catch adds 20 to the starting 200, sets yaoshui to 100 and records one sprite.
        Assert.Equal("220", Game.Text("MainUI/gold"));
        Assert.Equal(100, PlayInfo.Instance.yaoshui);
        Assert.Equal(1, PlayInfo.Instance.numsprites);
    }

    [Fact]
    public void LastBallShowsWatchWhichGivesThreeAndNoBallThrowsNothing()
    {
        Game.Boot();
        OpenCatch(1);
        Collect first = Collect.Instance;
        // A roll in 0..1 never reaches a 概率 of 2, so the single ball is bound to miss.
        first.概率 = 2f;
        Assert.False(Shown("CollectUI/watchObj"));

        HostInput.Throw();
        Assert.Equal(0, PlayInfo.Instance.boxNum);
        Assert.Equal("0", Game.Text("CollectUI/boxNum"));
        // At zero balls the ball is hidden, and the watch button appears.
        Assert.False(first.pokeball.gameObject.activeSelf);
        Game.Click("CollectUI/watchObj");
        Assert.Equal(3, PlayInfo.Instance.boxNum);
        Assert.Equal("3", Game.Text("CollectUI/boxNum"));
        Assert.Equal("Ball + 3", Game.Text("DialogUI/text"));
        Assert.False(Shown("CollectUI/watchObj"));
        Assert.True(first.pokeball.gameObject.activeSelf);
        Game.Click("DialogUI/btn");

        // Exit, then a second view of a fresh Collect opens at no balls with watch shown.
        Game.Click("CollectUI/exitBtn");
        Assert.Equal(new[] { "MainUI" }, Game.OpenPanels());
        PlayInfo.Instance.boxNum = 0;
        TapNearest();
        // Unity's == treats a destroyed object as null, so leaving destroyed the first Collect and
        // the second tap made a new one.
        Assert.True(first == null);
        Assert.NotNull(Collect.Instance);
        Assert.True(Shown("CollectUI/watchObj"));
        Vector3 rest = Collect.Instance.pokeball.transform.position;
        HostInput.Throw();
        Assert.Equal(0, PlayInfo.Instance.boxNum);
        // With no balls, a throw neither spends anything nor moves the ball from its rest
        // position.
        Assert.Equal(rest, Collect.Instance.pokeball.transform.position);
    }

    [Fact]
    public void CatchNeedsTheBallTheZoneWindowAndTheRollAndPaysOnce()
    {
        Game.Boot();
        Pet pet = OpenCatch();
        Collect c = Collect.Instance;
        GameObject zone = c.ballTriggerEnter.gameObject;
        Collider ball = c.pokeball.GetComponent<Collider>();
        c.是否保留大小区间 = true;
        UnityEngine.Random.InitState(7);
        // Seeding 7 and drawing once gives the value the trigger will roll, because each enter
        // below re-seeds 7 just before OnTriggerEnter.
        float roll = UnityEngine.Random.Range(0f, 1f);
        Action<float, float, Collider> enter = (scale, chance, other) =>
        {
            zone.transform.localScale = new Vector3(scale, 1, scale);
            c.概率 = chance;
            UnityEngine.Random.InitState(7);
            zone.SendMessage("OnTriggerEnter", other);
        };

        // Each of these entries fails on one condition only. Scale 1.6 and scale 0.9 lie outside
        // the zone window. The zone's own collider is not the ball. A 概率 just above the roll
        // fails.
        enter(1.6f, 0f, ball);
        enter(0.9f, 0f, ball);
        enter(1.2f, 0f, zone.GetComponent<Collider>());
        enter(1.5f, roll + 1e-6f, ball);
        Assert.False(c.ballTriggerEnter.IsSuccess);
        Assert.Equal(0, PlayInfo.Instance.yaoshui);

        // A 概率 equal to the roll succeeds, so the rule is a catch when roll ≥ 概率.
        enter(1.5f, roll, ball);
        Assert.True(c.ballTriggerEnter.IsSuccess);
        // A second qualifying entry after the catch pays nothing more: yaoshui stays 100 and the
        // counts stay at 1.
        enter(1.0f, 0f, ball);
        Assert.Equal(100, PlayInfo.Instance.yaoshui);
        Assert.Equal(1, PlayInfo.Instance.countsprites);
        Assert.Equal(1, PlayInfo.Instance.spriteDatas[((CfgSprites)pet.cfg).id].spriteCount);
        Assert.Equal(((CfgSprites)pet.cfg).name + " is caught", Game.Text("CollectUI/CaughtLable"));
    }

    [Fact]
    public void ScreenshotWritesAPngAndArSwapsTheBackground()
    {
        Game.Boot();
        OpenCatch();
        Game.Click("CollectUI/CaptureBtn");
        string png = Directory.GetFiles(Application.persistentDataPath, "*.png").Single();
        // The saved file must begin with the PNG signature bytes.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(png).Take(4));

        Assert.True(Shown("CollectUI/bg"));
        // Two clicks with no wait between them still end on the AR view, so the second click does
        // not undo the first while AR is loading.
        Game.Click("CollectUI/webCameraBtn", 0f);
        Game.Click("CollectUI/webCameraBtn", 0f);
        Assert.Equal("AR is Loading...", Game.Text("DialogUI/text"));
        StandIn.Wait(1.1f);
        Assert.False(Shown("CollectUI/bg"));
        Assert.True(Shown("CollectUI/webcamManager"));

        // One more click switches back from the webcam view to the background.
        Game.Click("CollectUI/webCameraBtn");
        Assert.True(Shown("CollectUI/bg"));
        Assert.False(Shown("CollectUI/webcamManager"));
    }
}
