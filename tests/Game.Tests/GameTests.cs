using System;
using System.IO;
using System.Linq;
using FENLETRA.UIFrameWork_1;
using UnityEngine;
using Xunit;

// Each test starts the player's scene and plays it through the player's commands.
public class GameTests
{
    private static StringWriter sounds;
    private static GameController Game => GameController.Instance;
    private static Transform Ball => Game.BallController_GC.transform;

    private static void Start(string scene = "Game") {
        UnityEngine.Random.InitState(1);
        File.Delete("PlayerPrefs.txt");
        Console.SetOut(sounds = new StringWriter());
        Player.Load(scene);
        Player.Do("key none");
    }

    private static string Run(params string[] commands) {
        foreach (string command in commands) {
            Player.Do(command);
        }
        return Player.Screen();
    }

    private static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);

    // Sends the ball straight up into the lowest brick.
    private static GameObject Hit() {
        GameObject brick = Tagged("Brick").OrderBy(b => b.transform.localPosition.y).First();
        Ball.localPosition = new Vector3(brick.transform.localPosition.x, brick.transform.localPosition.y - 100, 0);
        Ball.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 5);
        Run("step 10");
        return brick;
    }

    // Seed 16: the next brick destroyed drops 玩家变大.
    private static GameObject DropItem() {
        UnityEngine.Random.InitState(16);
        Hit();
        return Tagged("Item").Single();
    }

    [Fact]
    public void StartOpensTheMainMenuWithTenLives() {
        Start();
        Assert.Equal("Canvas\n  MainPanel\n    PlayBtn\n    OptionBtn\n    GameOverBtn\n    FENLETRABtn\n    ExitBtn\n--\n", Player.Screen());
        Assert.Equal(10, Game.CurrentLife);
    }

    [Fact]
    public void StartTheGameDestroysASecondCopyOfTheCanvas() {
        Start();
        Assert.True(UnityEngine.Object.Instantiate(Player.Canvas) == null);
        Assert.True(UIManager.Instance.gameObject == Player.Canvas);
    }

    [Fact]
    public void UITestSceneOpensTheMainMenuOnItsOwn() {
        Start("GameTest");
        Assert.StartsWith("Canvas\n  MainPanel\n    PlayBtn\n", Player.Screen());
    }

    [Fact]
    public void PlayOpensALevelFromTheLevelDataAndLaunchesTheBall() {
        Start();
        string screen = Run("click PlayBtn", "step 1");
        Assert.Contains("    BG [hexagon_pattern]\n    LifeText \"生命：10\"\n", screen);
        Assert.DoesNotContain("MainPanel", screen);
        Assert.True(Ball.localPosition.y > -650);
        string bricks = string.Concat(Tagged("Brick").Select(b => b.GetComponent<Brick>().CurrentBrickHP));
        string[] levels = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets/Resources/LevelData.txt")).Split("\n\n");
        Assert.Contains(bricks, levels.Select(l => l.Replace("\n", "").Replace("0", "")));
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
        Ball.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -5);
        Run("step 10");
        Assert.Equal("♪ collision", sounds.ToString().Trim());
        Assert.True(Ball.GetComponent<Rigidbody2D>().velocity.y > 0);

        GameObject brick = Tagged("Brick").OrderBy(b => b.transform.localPosition.y).First();
        brick.GetComponent<Brick>().CurrentBrickHP = 2;
        int count = Game.BrickCount;
        Hit();
        Assert.EndsWith("♪ block_collision", sounds.ToString().Trim());
        Assert.Equal(1, brick.GetComponent<Brick>().CurrentBrickHP);
        Assert.Equal(count, Game.BrickCount);

        Game.BrickCount = 1;
        Hit();
        Assert.True(brick == null);
        Assert.Equal(0, Game.BrickCount);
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
        Assert.Contains("  PlayPanel\n", screen);
        Assert.Contains("Ball (0,-650)", screen);
        Assert.True(Ball.GetComponent<Rigidbody2D>().velocity.y > 0);

        Game.CurrentLife = -5;
        Assert.Equal(-1, Game.CurrentLife);
        Game.CurrentLife = 0;
        Ball.localPosition = new Vector3(0, -1100, 0);
        Assert.Contains("CurrentLifeText \"本关剩余生命：0\"", Run("step 1"));
    }

    [Fact]
    public void ADroppedItemFallsIsCaughtByThePaddleOrRemovedBelowTheScreen() {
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
        BallController ball = Game.BallController_GC;
        Game.UseItem("弹球加速");
        Assert.Equal(6, ball.BallMoveSpeed);
        Game.UseItem("弹球减速");
        Game.UseItem("弹球减速");
        Assert.Equal(4, ball.BallMoveSpeed);
        Game.UseItem("生命增加");
        Assert.Contains("LifeText \"生命：11\"", Player.Screen());
        for (int i = 0; i < 4; i++) {
            Game.UseItem("玩家变大");
            Game.UseItem("玩家加速");
            Game.UseItem("玩家加速");
        }
        Assert.Equal((500, 700), (paddle.Box2D.size.x, paddle.PlayerMoveSpeed));
        for (int i = 0; i < 4; i++) {
            Game.UseItem("玩家变小");
            Game.UseItem("玩家减速");
            Game.UseItem("玩家减速");
        }
        Assert.Equal((150, 50), (paddle.Box2D.size.x, paddle.PlayerMoveSpeed));
        Run("click ReturnBtn", "click PlayBtn");
        Game.UseItem("玩家变大");
        Assert.Equal((300, 250), (paddle.Box2D.size.x, paddle.PlayerMoveSpeed));
    }

    [Fact]
    public void ReturnFromPlayClearsTheFieldAndHoldsTheBallAndPlayingAgainStartsAnew() {
        Start();
        Run("click PlayBtn", "step 1", "down RightMoveBtn");
        DropItem();
        string screen = Run("click ReturnBtn", "step 5");
        Assert.Equal("Canvas\n  MainPanel\n    PlayBtn\n    OptionBtn\n    GameOverBtn\n    FENLETRABtn\n    ExitBtn\n--\n", screen);
        Assert.Empty(Tagged("Item"));
        Assert.Empty(Tagged("Brick"));
        Assert.Equal((0, -650), (Ball.localPosition.x, Ball.localPosition.y));
        Game.CurrentLife = 3;
        screen = Run("click PlayBtn");
        Assert.Contains("LifeText \"生命：10\"", screen);
        Assert.Contains("Player (0,-750) 200x60", screen);
        Assert.NotEmpty(Tagged("Brick"));
    }

    [Fact]
    public void OptionsCycleTheFourBackgroundsAndPlayUsesTheChosenOne() {
        Start();
        string screen = Run("click OptionBtn");
        Assert.Contains("  OptionPanel\n    BGChangeBtn\n    ReturnBtn\n    BG [hexagon_pattern]\n", screen);
        Assert.DoesNotContain("MainPanel", screen);
        Assert.Contains("BG [red_fuzz_pattern]", Run("click BGChangeBtn"));
        Assert.Contains("BG [red_fuzz_pattern]", Run("click ReturnBtn", "click PlayBtn"));
        Assert.Contains("BG [rock_pattern]", Run("click ReturnBtn", "click OptionBtn", "click BGChangeBtn"));
        Assert.Contains("BG [hexagon_pattern]", Run("click BGChangeBtn", "click BGChangeBtn"));
    }

    [Fact]
    public void GameOverShowsTheLifeLeftAndKeepsTheBestLifeAcrossRuns() {
        Start();
        Game.CurrentLife = 12;
        string screen = Run("click GameOverBtn");
        Assert.Contains("CurrentLifeText \"本关剩余生命：12\"\n    HistoryHightLifeText \"历史最高生命：12\"", screen);
        Assert.Contains("MainPanel", Run("click ReturnBtn"));
        Player.Load("Game");
        screen = Run("click GameOverBtn");
        Assert.Contains("CurrentLifeText \"本关剩余生命：10\"\n    HistoryHightLifeText \"历史最高生命：12\"", screen);
    }

    [Fact]
    public void AboutPanelOpensAndReturns() {
        Start();
        Assert.Equal("Canvas\n  FENLETRAPanel\n    ReturnBtn\n--\n", Run("click FENLETRABtn"));
        Assert.StartsWith("Canvas\n  MainPanel\n", Run("click ReturnBtn"));
    }

    [Fact]
    public void ExitRemovesThePanelsListenersAndQuits() {
        Start();
        Run("click OptionBtn", "click ReturnBtn", "click ExitBtn");
        Assert.True(Player.Quit);
        Assert.StartsWith("Canvas\n  MainPanel\n", Run("click OptionBtn"));
    }
}
