/*
 * Drives the Main scene frame by frame through MainScene.Run and the stub's Input, then checks the
 * map's code grid, the gold text, HP values and the printed sound lines. xUnit builds a new
 * GameTests for each test, so the constructor reopens Main and every test starts from a fresh
 * scene. A unit is placed either by a key press at the hero's cell, which charges gold, or
 * straight through SpawnChess, which charges nothing. Tick turns clock ticks into frames, and
 * CaptureSound redirects the console so the sound lines can be read.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the Main scene as the example builds it, with the computer's own units held back
// unless the test is about them.
public class GameTests
{
    // The clock ticks every 61 frames: 60 frames of 1/60 s add up to just under 1 s in floats.
    const int TickFrames = 61;

    /// <summary>
    /// One frame gives every script its Awake and Start, which places both bases; the long spawn
    /// interval then keeps the computer from placing units unless a test lowers it.
    /// </summary>
    public GameTests()
    {
        MainScene.Open();
        Run(1);
        GameController.instance.enemySpawnInterval = 1000;
    }

    static void Run(int frames) => MainScene.Run(frames);

    static void Tick(int ticks = 1) => Run(ticks * TickFrames);

    // The frame the key is down, then one more, as the example does.
    static void Press(string key)
    {
        Input.Press(key);
        Run(2);
    }

    static void Hold(string key, int frames)
    {
        Input.Hold(key, true);
        Run(frames);
        Input.Hold(key, false);
    }

    static int[,] Map => MapController.instance.VerboseMap();
    static GameObject At(int x, int y) => MapController.instance.ObjectMap()[x, y];
    static string Gold => ResourceController.instance.coldGoldText.text;
    static Transform Hero => UnityEngine.Object.FindObjectOfType<HeroController>().transform;

    /// <summary>
    /// Reads the warm side's private gold by reflection, so renaming that field breaks this helper.
    /// </summary>
    static int WarmGold() => (int)typeof(ResourceController).GetField("warmGold", BindingFlags.Instance | BindingFlags.NonPublic)
        .GetValue(ResourceController.instance);

    static GameObject Place(bool isCold, int order, int x, int y)
    {
        Assert.True(SpawnController.instance.SpawnChess(isCold, order, new Vector3(x, y, 0)));
        return At(x, y);
    }

    /// <summary>
    /// Console.SetOut swaps the process-wide writer, and the stub prints each sound to the console,
    /// so this captures the sounds.
    /// </summary>
    static StringWriter CaptureSound()
    {
        var output = new StringWriter();
        Console.SetOut(output);
        return output;
    }

    [Fact]
    public void StartDrawsTheMapPlacesTheBasesAndPlaysTheMusic()
    {
        StringWriter sound = CaptureSound();
        // 16 by 9 cells, an 18 by 11 frame around them and the splitter.
        Assert.Equal(16 * 9 + 2 * 18 + 2 * 9 + 4 + 1, MapController.instance.transform.childCount);
        Assert.Equal(100, Map[1, 4]);
        Assert.Equal(200, Map[14, 4]);
        Vector3 camera = Camera.main.transform.position;
        // (7.5, 4) is the middle of a 16 by 9 grid whose cells run from 0 to 15 and from 0 to 8.
        Assert.Equal((7.5f, 4f, -10f), (camera.x, camera.y, camera.z));
        // With the constructor's frame, 51 frames fall short of the one-second wait before the
        // music, and 71 frames pass it.
        Run(50);
        Assert.Equal("", sound.ToString());
        Run(20);
        Assert.Equal("(sound: bgm)", sound.ToString().Trim());
    }

    [Fact]
    public void HeroMovesWithArrowsOrWasdAndSlowsOnDiagonals()
    {
        // Thirty frames are half a second, and the hero goes from x 3 to x 5, so it moves 4 units
        // a second; on the diagonal each axis gets 2/√2, about 1.414, over the same time.
        Hold("right", 30);
        Assert.Equal(5f, Hero.position.x, 3);
        Assert.Equal(4f, Hero.position.y);
        Input.Hold("a", true);
        Hold("w", 30);
        Input.Hold("a", false);
        Assert.Equal(5 - 1.414f, Hero.position.x, 3);
        Assert.Equal(4 + 1.414f, Hero.position.y, 3);
    }

    [Fact]
    public void KeysPlaceAUnitAtTheHeroCellForItsCost()
    {
        // The hero starts on (3,4), so saber code 101 lands there and 20 gold becomes 15.
        Press("1");
        Assert.Equal(101, Map[3, 4]);
        Assert.Equal("Gold: 15", Gold);
        // 2.4 and 5.6 round to cell (2,6); the archer costs 8, which leaves 7.
        Hero.position = new Vector3(2.4f, 5.6f, 0);
        Press("2");
        Assert.Equal(102, Map[2, 6]);
        Assert.Equal("Gold: 7", Gold);
    }

    [Fact]
    public void NothingIsPlacedOrPaidOnATakenCellOffTheMapOnTheOtherHalfOrWithTooLittleGold()
    {
        // This archer on (3,4) leaves 12 gold. Next, (3,4) is taken, x -1 and y 9 are off the map,
        // and x 8 is not below 16/2, so none of those presses pays. The archer on (2,1) leaves 4,
        // too little for the one tried on (2,2).
        Press("2");
        foreach (Vector3 cell in new[] { new Vector3(3, 4, 0), new Vector3(-1, 4, 0), new Vector3(3, 9, 0), new Vector3(8, 4, 0) })
        {
            Hero.position = cell;
            Press("1");
        }
        // x 7 is on the cold half, so the warm side may not place a unit there.
        Assert.False(SpawnController.instance.SpawnChess(false, 1, new Vector3(7, 0, 0)));
        Hero.position = new Vector3(2, 1, 0);
        Press("2");
        Hero.position = new Vector3(2, 2, 0);
        Press("2");
        Assert.Equal(0, Map[2, 2]);
        Assert.Equal("Gold: 4", Gold);
        Assert.Equal(2, SpawnController.instance.GetChessList(true).Count);
        Assert.Empty(SpawnController.instance.GetChessList(false));
    }

    [Fact]
    public void GoldGrowsEachSecondOnBothSides()
    {
        // 190 frames are just over 3 seconds, and each side, starting from 20, has gained 3 gold,
        // one a second.
        Run(190);
        Assert.Equal("Gold: 23", Gold);
        Assert.Equal(23, WarmGold());
    }

    [Fact]
    public void TheComputerPlacesARandomUnitOnAFreeCellOfTheRightHalfEveryIntervalTicks()
    {
        // With an interval of 2 ticks, nothing comes after the first tick, one unit comes after
        // the second, and a second unit after the fourth.
        GameController.instance.enemySpawnInterval = 2;
        Tick();
        Assert.Empty(SpawnController.instance.GetChessList(false));
        Tick();
        Vector3 cell = Assert.Single(SpawnController.instance.GetChessList(false)).transform.position;
        Assert.InRange(cell.x, 8, 15);
        Assert.InRange(Map[(int)cell.x, (int)cell.y], 201, 202);
        Tick(2);
        Assert.Equal(2, SpawnController.instance.GetChessList(false).Count);
    }

    [Fact]
    public void EachTickAUnitMovesForwardOrTowardItsTargetAndAttacksInRange()
    {
        StringWriter sound = CaptureSound();
        GameObject saber = Place(true, 1, 4, 7);
        GameObject tower = Place(false, 2, 8, 6);
        // The long interval lets the tower shoot only once in this test, so the saber's HP stays
        // at 9 later.
        tower.GetComponent<ChessController>().attackInterval = 100;
        Tick();
        Assert.Equal(101, Map[5, 7]);
        Tick();
        Assert.Equal(101, Map[6, 7]);
        Assert.True(tower.GetComponent<ArcherController>().beam.GetComponent<LineRenderer>().enabled);
        Assert.Equal(9, saber.GetComponent<HPManager>().CurrentHP());
        Assert.EndsWith("(sound: archer_attack)", sound.ToString().Trim());
        Tick();
        Assert.True(Map[7, 7] == 101 || Map[6, 6] == 101);
        Tick(2);
        Assert.Equal(4, tower.GetComponent<HPManager>().CurrentHP());
        Assert.Equal(9, saber.GetComponent<HPManager>().CurrentHP());
        Assert.EndsWith("(sound: saber_attack)", sound.ToString().Trim());
        Assert.Same(tower, At(8, 6));
        // Mid-lunge the saber is closer than one cell to the tower; 30 frames later it is back a
        // whole cell away, and the beam is off.
        Assert.True(Vector3Distance(saber, tower) < 0.95f);
        Run(30);
        Assert.Equal(1f, Vector3Distance(saber, tower), 3);
        Assert.False(tower.GetComponent<ArcherController>().beam.GetComponent<LineRenderer>().enabled);
    }

    static float Vector3Distance(GameObject a, GameObject b)
    {
        Vector3 d = a.transform.position - b.transform.position;
        return (float)Math.Sqrt(d.x * d.x + d.y * d.y);
    }

    [Fact]
    public void AUnitTargetsTheNearestEnemyAndKeepsItWhileInRange()
    {
        // From (7,2), the enemy on (9,2) is 2 cells away and the one on (9,3) about 2.24, so the
        // first tick hits the first; the unit placed on (8,2) later is closer still, but the
        // archer keeps its target.
        GameObject archer = Place(true, 2, 7, 2);
        archer.GetComponent<ChessController>().attackInterval = 0.5f;
        GameObject far = Place(false, 2, 9, 3);
        GameObject near = Place(false, 2, 9, 2);
        Tick();
        Assert.Equal((5, 6), (near.GetComponent<HPManager>().CurrentHP(), far.GetComponent<HPManager>().CurrentHP()));
        GameObject nearer = Place(false, 2, 8, 2);
        Tick();
        Assert.Equal((4, 6), (near.GetComponent<HPManager>().CurrentHP(), nearer.GetComponent<HPManager>().CurrentHP()));
    }

    [Fact]
    public void AUnitStaysPutWhenBothStepsAreBlockedAndATowerNeverMoves()
    {
        Place(true, 1, 6, 5);
        Place(false, 2, 8, 6);
        // Code 1 with no object blocks a cell, so the saber's forward step and its step toward the
        // tower are both shut.
        MapController.instance.ChangeMap(7, 5, 1, null);
        MapController.instance.ChangeMap(6, 6, 1, null);
        Place(true, 2, 2, 0);
        Tick(2);
        Assert.Equal(101, Map[6, 5]);
        Assert.Equal(102, Map[2, 0]);
    }

    [Fact]
    public void AUnitAtZeroHPBurstsInItsSideColourAndLeavesTheMap()
    {
        GameObject saber = Place(false, 1, 9, 0);
        Run(1);
        saber.GetComponent<HPManager>().Hurt(10);
        Run(1);
        Assert.True(saber == null);
        Assert.Equal(0, Map[9, 0]);
        Assert.Null(At(9, 0));
        Assert.Empty(SpawnController.instance.GetChessList(false));
        ParticleSystem blast = UnityEngine.Object.FindObjectOfType<ParticleSystem>();
        Color color = blast.main.startColor;
        Assert.Equal((1f, 0.4f, 0.1f), (color.r, color.g, color.b));
        Assert.Equal((9f, 0f), (blast.transform.position.x, blast.transform.position.y));
        // The blast is still there 25 frames after the death frame and is gone by frame 37.
        Run(24);
        Assert.True(blast != null);
        Run(12);
        Assert.True(blast == null);
    }

    [Fact]
    public void AFallenBaseEndsTheGameAndAnyKeyLoadsMainAfresh()
    {
        // The warm base's 20 HP drop to 2; the saber then walks toward it and ends the game within
        // seven ticks.
        At(14, 4).GetComponent<HPManager>().Hurt(18);
        Place(true, 1, 7, 4);
        Tick(7);
        Assert.True(GameController.instance.endPanel.gameObject.activeSelf);
        Assert.Equal("You won!", GameController.instance.endText.text);
        // Any key reloads Main, so the gold, the unit lists and the base's HP are back at their
        // starting values.
        Press("space");
        Assert.False(GameController.instance.endPanel.gameObject.activeSelf);
        Assert.Equal("Gold: 20", Gold);
        Assert.Empty(SpawnController.instance.GetChessList(true));
        Assert.Equal(20, At(14, 4).GetComponent<HPManager>().CurrentHP());
    }

    [Fact]
    public void HPBarsFollowHP()
    {
        GameObject archer = Place(true, 2, 2, 2);
        Run(1);
        Slider bar = archer.GetComponent<slider_manager>().slider;
        Assert.Equal((6f, 6f), (bar.value, bar.maxValue));
        archer.GetComponent<HPManager>().Hurt(4);
        Run(1);
        Assert.Equal(2f, bar.value);
    }

    [Fact]
    public void KillsPayHalfTheCostRoundedDownHPClampsAndGameEndTakesOnlyItsFirstCall()
    {
        // Income is made too small to matter over three frames. Placing through SpawnChess cost
        // nothing, so killing the warm saber (cost 5) pays the cold side 2, from 20 to 22, and
        // killing the cold archer (cost 8) pays the warm side 4.
        ResourceController.instance.coldGoldPerSecond = ResourceController.instance.warmGoldPerSecond = 0.001f;
        GameObject warmSaber = Place(false, 1, 9, 0);
        GameObject coldArcher = Place(true, 2, 2, 0);
        Run(1);
        warmSaber.GetComponent<HPManager>().Hurt(10);
        coldArcher.GetComponent<HPManager>().Hurt(6);
        Run(2);
        Assert.Equal("Gold: 22", Gold);
        Assert.Equal(24, WarmGold());

        HPManager hp = At(1, 4).GetComponent<HPManager>();
        hp.Heal(5);
        Assert.Equal(20, hp.CurrentHP());
        hp.Hurt(50);
        Assert.Equal(0, hp.CurrentHP());

        GameController.instance.GameEnd(true);
        GameController.instance.GameEnd(false);
        Assert.Equal("You won!", GameController.instance.endText.text);
    }

    [Fact]
    public void TheSaberFadesInLungesOnceAndTheBlastTurns()
    {
        GameController.instance.clockInterval = 1000;
        GameObject saber = Place(true, 1, 2, 2);
        Run(2);
        GameObject glow = saber.transform.GetChild(0).GetChild(0).gameObject;
        SpriteRenderer sprite = saber.GetComponent<SpriteRenderer>();
        Assert.False(glow.activeSelf);
        Assert.True(sprite.color.a < 0.1f);
        Run(60);
        Assert.True(glow.activeSelf);
        Assert.True(sprite.color.a > 0.9f);

        saber.GetComponent<saber_attack_script>().makeattack = true;
        Run(6);
        Assert.Equal(2.5f, saber.transform.position.x, 3);
        Run(20);
        Assert.Equal(2f, saber.transform.position.x);

        saber.GetComponent<HPManager>().Hurt(10);
        Run(1);
        Transform blast = UnityEngine.Object.FindObjectOfType<DeathBlastController>().transform;
        Run(20);
        Assert.Equal(30f, blast.eulerAngles.z, 2);
    }
}
