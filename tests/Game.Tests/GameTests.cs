using System;
using System.IO;
using System.Linq;
using FENLETRA.UIFrameWork_1;
using UnityEngine;
using Xunit;

// Each test starts the player's scene and plays it through the player's commands.
public class GameTests
{
    private const string Menu = "Canvas\n  MainPanel\n    PlayBtn\n    OptionBtn\n    GameOverBtn\n    FENLETRABtn\n    ExitBtn\n--\n";
    private static StringWriter sounds;
    private static GameController Game => GameController.Instance;
    private static Transform Ball => Game.BallController_GC.transform;
    private static Rigidbody2D BallBody => Ball.GetComponent<Rigidbody2D>();

    private static void Start(string scene = "Game") {
        UnityEngine.Random.InitState(1);
        File.Delete("PlayerPrefs.txt");
        Console.SetOut(sounds = new StringWriter());
        Player.Load(scene);
        Player.Do("key none");
    }

    private static string Run(params string[] commands) {
        Array.ForEach(commands, Player.Do);
        return Player.Screen();
    }

    private static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);

    // Sends the ball straight up into the lowest brick.
    private static GameObject Hit() {
        GameObject brick = Tagged("Brick").OrderBy(b => b.transform.localPosition.y).First();
        Ball.localPosition = new Vector3(brick.transform.localPosition.x, brick.transform.localPosition.y - 100, 0);
        BallBody.velocity = new Vector2(0, 5);
        Run("step 10");
        return brick;
    }

    // With seed 16 the brick destroyed drops 玩家变大.
    private static GameObject DropItem() {
        UnityEngine.Random.InitState(16);
        Hit();
        return Tagged("Item").Single();
    }

    private static void Use(string item, int times) {
        for (int i = 0; i < times; i++) {
            Game.UseItem(item);
        }
    }

    [Fact]
    public void StartOpensTheMainMenuOnceWithTenLives() {
        Start();
        Assert.Equal(Menu, Player.Screen());
        Assert.Equal(10, Game.CurrentLife);
        Assert.True(UnityEngine.Object.Instantiate(Player.Canvas) == null);
        Assert.True(UIManager.Instance.gameObject == Player.Canvas);
    }

    [Fact]
    public void UITestSceneOpensTheMainMenuOnItsOwn() {
        Start("GameTest");
        Assert.Equal(Menu, Player.Screen());
    }

    [Fact]
    public void PlayOpensALevelFromTheLevelDataAndLaunchesTheBall() {
        Start();
        Assert.Contains("  PlayPanel\n    ReturnBtn\n    BG [hexagon_pattern]\n    LifeText \"生命：10\"\n", Run("click PlayBtn", "step 1"));
        Assert.True(Ball.localPosition.y > -650);
        string bricks = string.Concat(Tagged("Brick").Select(b => b.GetComponent<Brick>().CurrentBrickHP));
        string levels = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets/Resources/LevelData.txt"));
        Assert.Contains(bricks, levels.Split("\n\n").Select(l => l.Replace("\n", "").Replace("0", "")));
        Assert.Equal(bricks.Length, Game.BrickCount);
    }

    [Fact]
    public void PaddleMovesWhileAButtonOrKeyIsHeldAndStopsAtTheWall() {
        Start();
        Assert.Contains("Player (100,-750)", Run("click PlayBtn", "down RightMoveBtn", "step 10", "up RightMoveBtn", "step 10"));
        Assert.Contains("Player (0,-750)", Run("down LeftMoveBtn", "step 10", "leave LeftMoveBtn", "step 10"));
        Assert.Contains("Player (-100,-750)", Run("key left", "step 10"));
        Assert.Contains("Player (-440,-750)", Run("step 200"));
    }

    [Fact]
    public void BallBouncesOffThePaddleAndBreaksBricksAndTheLastBrickEndsTheGame() {
        Start();
        Run("click PlayBtn");
        BallBody.velocity = new Vector2(0, -5);
        Run("step 10");
        Assert.Equal("♪ collision\n", sounds.ToString());
        Assert.True(BallBody.velocity.y > 0);
        Tagged("Brick").OrderBy(b => b.transform.localPosition.y).First().GetComponent<Brick>().CurrentBrickHP = 2;
        int count = Game.BrickCount;
        Brick brick = Hit().GetComponent<Brick>();
        Assert.EndsWith("♪ block_collision\n", sounds.ToString());
        Assert.Equal((1, count), (brick.CurrentBrickHP, Game.BrickCount));
        Game.BrickCount = 1;
        Hit();
        Assert.True(brick == null);
        Assert.Contains("  GameOverPanel\n", Player.Screen());
        Assert.Empty(Tagged("Brick"));
    }

    [Fact]
    public void ALostBallCostsALifeAndTheLastLifeEndsTheGame() {
        Start();
        Run("click PlayBtn");
        Ball.localPosition = new Vector3(0, -1100, 0);
        string screen = Run("step 1");
        Assert.Contains("LifeText \"生命：9\"", screen);
        Assert.Contains("Ball (0,-650)", screen);
        Assert.True(BallBody.velocity.y > 0);
        Game.CurrentLife = -5;
        Assert.Equal(-1, Game.CurrentLife);
        Game.CurrentLife = 0;
        Ball.localPosition = new Vector3(0, -1100, 0);
        Assert.Contains("CurrentLifeText \"本关剩余生命：0\"", Run("step 1"));
    }

    [Fact]
    public void ADroppedItemFallsAndIsCaughtByThePaddleOrRemovedBelowTheScreen() {
        Start();
        Run("click PlayBtn", "step 1");
        GameObject item = DropItem();
        Assert.Contains("Info \"玩家变大\"", Player.Screen());
        float y = item.transform.localPosition.y;
        Run("step 1");
        Assert.True(item.transform.localPosition.y < y);
        item.transform.localPosition = new Vector3(0, -750, 0);
        Assert.Contains("Player (0,-750) 300x60", Run("step 1"));
        Assert.True(item == null);
        item = DropItem();
        item.transform.localPosition = new Vector3(-400, -1099, 0);
        Run("step 2");
        Assert.True(item == null);
    }

    [Fact]
    public void ItemsChangeSpeedLifeAndPaddleWithinTheirLimitsUntilTheNextGame() {
        Start();
        Run("click PlayBtn", "step 1");
        PlayerController paddle = Game.PlayerController_GC;
        Use("弹球加速", 1);
        Assert.Equal(6, Game.BallController_GC.BallMoveSpeed);
        Use("弹球减速", 2);
        Assert.Equal(4, Game.BallController_GC.BallMoveSpeed);
        Use("生命增加", 1);
        Assert.Contains("LifeText \"生命：11\"", Player.Screen());
        Use("玩家变大", 4);
        Use("玩家加速", 5);
        Assert.Equal((500, 700), (paddle.Box2D.size.x, paddle.PlayerMoveSpeed));
        Use("玩家变小", 4);
        Use("玩家减速", 7);
        Assert.Equal((150, 50), (paddle.Box2D.size.x, paddle.PlayerMoveSpeed));
        Run("click ReturnBtn", "click PlayBtn");
        Use("玩家变大", 1);
        Assert.Equal((300, 250), (paddle.Box2D.size.x, paddle.PlayerMoveSpeed));
    }

    [Fact]
    public void ReturnFromPlayClearsTheFieldAndHoldsTheBallAndPlayingAgainStartsAnew() {
        Start();
        Run("click PlayBtn", "step 1", "down RightMoveBtn");
        DropItem();
        Assert.Equal(Menu, Run("click ReturnBtn", "step 5"));
        Assert.Empty(Tagged("Item").Concat(Tagged("Brick")));
        Assert.Equal((0, -650), (Ball.localPosition.x, Ball.localPosition.y));
        Game.CurrentLife = 3;
        string screen = Run("click PlayBtn");
        Assert.Contains("LifeText \"生命：10\"", screen);
        Assert.Contains("Player (0,-750) 200x60", screen);
        Assert.NotEmpty(Tagged("Brick"));
    }

    [Fact]
    public void OptionsCycleTheFourBackgroundsAndPlayUsesTheChosenOne() {
        Start();
        Assert.Equal("Canvas\n  OptionPanel\n    BGChangeBtn\n    ReturnBtn\n    BG [hexagon_pattern]\n--\n", Run("click OptionBtn"));
        Assert.Contains("BG [red_fuzz_pattern]", Run("click BGChangeBtn"));
        Assert.Contains("BG [rock_pattern]", Run("click ReturnBtn", "click OptionBtn", "click BGChangeBtn"));
        Assert.Contains("BG [hexagon_pattern]", Run("click BGChangeBtn", "click BGChangeBtn"));
        Assert.Contains("BG [red_fuzz_pattern]", Run("click BGChangeBtn", "click ReturnBtn", "click PlayBtn"));
    }

    [Fact]
    public void GameOverShowsTheLifeLeftAndKeepsTheBestLifeAcrossRuns() {
        Start();
        Game.CurrentLife = 12;
        Assert.Equal(12, Game.HistoryHightLife());
        Assert.Contains("\"本关剩余生命：12\"\n    HistoryHightLifeText \"历史最高生命：12\"", Run("click GameOverBtn"));
        Assert.Equal(Menu, Run("click ReturnBtn"));
        Player.Load("Game");
        Assert.Contains("\"本关剩余生命：10\"\n    HistoryHightLifeText \"历史最高生命：12\"", Run("click GameOverBtn"));
    }

    [Fact]
    public void AboutPanelOpensAndReturns() {
        Start();
        Assert.Equal("Canvas\n  FENLETRAPanel\n    ReturnBtn\n--\n", Run("click FENLETRABtn"));
        Assert.Equal(Menu, Run("click ReturnBtn"));
    }

    [Fact]
    public void ExitRemovesThePanelsListenersAndQuits() {
        Start();
        Run("click OptionBtn", "click ReturnBtn", "click ExitBtn");
        Assert.True(Player.Quit);
        Assert.Equal(Menu, Run("click OptionBtn"));
    }
}
