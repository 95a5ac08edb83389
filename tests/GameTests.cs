/*
 * Runs the game's scripts in the stubbed engine under xUnit and checks launch, the menu road, the
 * tutorial, steering, road building, scoring, coins, death, restart and rewarded ads. Each test
 * builds the scene through Launch, starts a run with Play and advances time with Run, one
 * Engine.Frame of 0.02 seconds each. The helper properties read through the singletons, so they
 * always give the latest launch's objects.
 */
using System.Linq;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class GameTests
{
    static GameManager Game => GameManager.instance;
    static Transform Car => Game.player.transform;
    static int Score => int.Parse(Game.scoreText.text);
    static PlayGamesPlatform Games => (PlayGamesPlatform)Social.Active;

    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts with an empty prefs file and
    /// seed 1, and its random pieces and coins repeat.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Random.InitState(1);
    }

    static void Launch(bool straightRoad = false)
    {
        Scene.Build();
        // Removes the Turn piece, the second of the two added in Scene.Build, so only straight
        // pieces are built and the car runs along z without steering.
        if (straightRoad) MapManager.instance.roadPrefabs.RemoveAt(1);
        Engine.Frame();
    }

    static void Play()
    {
        Game.StartGame(true);
        MapManager.instance.StartGame();
    }

    static void Run(int frames)
    {
        for (; frames > 0; frames--) Engine.Frame();
    }

    [Fact]
    public void LaunchShowsSavedValuesSpawnsTheCarSignsInAndLoadsAnAd()
    {
        PlayerPrefs.SetInt("Highscore", 7);
        PlayerPrefs.SetInt("Money", 3);
        Launch();
        Assert.Equal("BEST 7", Game.highScoreText.text);
        Assert.Equal("3", Game.moneyText.text);
        Assert.Equal(1, Game.carMat.color.a);
        Assert.Equal(0.1f, Car.position.y, 3);
        Assert.Equal(7, Games.scores["LEADERBOARD_ID_HIGHSCORE"]);
        Assert.True(RewardBasedVideoAd.Instance.IsLoaded());
    }

    [Fact]
    public void MenuRoadGrowsStraightWithoutCoinsAndDropsPiecesBehind()
    {
        Launch();
        // 500 frames of 0.02 seconds make 10 seconds, so at 5 units a second the car ends near z
        // 50.
        Run(500);
        // The scene's car keeps CarPrefab's defaults: 5 units a second.
        Assert.InRange(Car.position.z, 49, 51);
        var roads = MapManager.instance.allRoads;
        Assert.All(roads, r => Assert.Equal("Straight", r.name));
        Assert.Empty(Object.FindObjectsOfType<Coin>());
        // Road drops a piece once it is more than 30 behind the car along z, so the oldest piece
        // left lies within about 31 of it.
        Assert.InRange(roads[0].transform.position.z, Car.position.z - 31, Car.position.z);
        Assert.True(roads.Last().transform.position.z > Car.position.z + 25);
    }

    [Fact]
    public void OnlyTheFirstRunShowsTheTutorialAndUnlocksFirstStart()
    {
        PlayerPrefs.SetInt("Money", 5);
        Launch();
        Play();
        Assert.True(MenuManager.instance.tutorialPanel.activeSelf);
        Assert.Contains("ACHIEVEMENT_ID_FIRST_START", Games.achievements);
        Assert.Equal(0, PlayerPrefs.GetInt("Money"));
        MenuManager.instance.showTutorial(false);
        // PlayerPrefs survive the new launch, so the tutorial stays hidden; NewLaunch clears
        // Social.Active, so the set checked below belongs to the second launch's platform.
        Launch();
        Play();
        Assert.False(MenuManager.instance.tutorialPanel.activeSelf);
        Assert.Empty(Games.achievements);
    }

    [Fact]
    public void SteeringTurnsTheCarOnlyWhileHeld()
    {
        Launch();
        // If rotateMult is 1, 10 frames at 180 degrees a second turn the car 36 degrees left, so
        // forward.x is about -0.59. Then 20 frames to the right end near +36 degrees.
        Game.rotate(true);
        Run(10);
        float heading = Car.forward.x;
        Assert.True(heading < -0.5f);
        Game.stopRotate();
        Run(5);
        Assert.Equal(heading, Car.forward.x, 4);
        Game.rotate(false);
        Run(20);
        Assert.True(Car.forward.x > 0.5f);
    }

    [Fact]
    public void GameplayRoadJoinsRandomPiecesTurningBothWays()
    {
        Launch();
        Play();
        Run(40);
        var roads = MapManager.instance.allRoads;
        for (int i = 6; i < roads.Count; i++)
            Assert.Equal(0, Vector3.Distance(roads[i].transform.position, roads[i - 1].GetComponent<Road>().attachpoint.position), 3);
        // No attach point faces back along -z, so however the pieces turn, the road keeps leading
        // away from the start.
        Assert.All(roads, r => Assert.True(r.GetComponent<Road>().attachpoint.forward.z > -0.01f));
        // An upright Turn piece leads left, because its attach point faces local -x; the test also
        // needs pieces set upside down, whose up vector points below zero.
        var turns = roads.Where(r => r.name == "Turn").Select(r => (r.transform.rotation * Vector3.up).y);
        Assert.Contains(turns, up => up > 0);
        Assert.Contains(turns, up => up < 0);
    }

    [Fact]
    public void ScoreCountsForwardTravelSpeedsUpAndUnlocksAt100()
    {
        Launch(straightRoad: true);
        Play();
        Run(1100);
        // The score must lie between 90% of the car's z and its z, and speedMult must be 1 plus a
        // thousandth of the score, for example 1.15 at a score of 150.
        Assert.InRange(Score, Car.position.z * 0.9, Car.position.z);
        Assert.Equal(1 + 0.001f * Score, Game.player.GetComponent<Player>().speedMult, 3);
        Assert.Contains("ACHIEVEMENT_ID_SCORE_100", Games.achievements);
        Assert.DoesNotContain("ACHIEVEMENT_ID_SCORE_200", Games.achievements);
    }

    [Fact]
    public void CoinsAreRolledPerPiecePickedUpAndDroppedBehind()
    {
        Launch(straightRoad: true);
        CoinManager.instance.changePercentage = 100;
        Play();
        // Prefs were wiped, so the balance shown is just the 999 added; the coins picked up in 200
        // frames must push it past 1000.
        Game.ChangeMoney(999);
        Assert.Equal("999", Game.moneyText.text);
        Run(200);
        int money = PlayerPrefs.GetInt("Money");
        Assert.True(money > 1000);
        Assert.Equal(money.ToString(), Game.moneyText.text);
        Assert.Contains("ACHIEVEMENT_ID_MONEY_1000", Games.achievements);

        Launch(straightRoad: true);
        CoinManager.instance.changePercentage = 0;
        Play();
        Run(100);
        Assert.Empty(Object.FindObjectsOfType<Coin>());
        // A roll of 100 is above 99.
        CoinManager.instance.changePercentage = 99;
        for (int i = 0; i < 1000; i++) CoinManager.instance.SpawnNewCoin(MapManager.instance.allRoads[0].GetComponent<Road>());
        // So at least one of the 1000 rolls must miss, leaving fewer than 1000 coins but at least
        // 950.
        Assert.InRange(Object.FindObjectsOfType<Coin>().Length, 950, 999);
        Run(1);
        Assert.Empty(Object.FindObjectsOfType<Coin>());
    }

    [Fact]
    public void LeavingTheRoadStopsTheCarAndKeepsOnlyANewBest()
    {
        Launch();
        Play();
        Run(60);
        Game.rotate(true);
        Run(40);
        int best = Score;
        Vector3 stop = Car.position;
        Run(10);
        Assert.Equal(stop.z, Car.position.z);
        Assert.True(best > 3);
        Assert.Equal(best, PlayerPrefs.GetInt("Highscore"));
        Assert.Equal("BEST " + best, Game.highScoreText.text);
        Assert.Equal(best, Games.scores["LEADERBOARD_ID_HIGHSCORE"]);
        Game.Restart();
        Game.rotate(true);
        Run(40);
        // Steering right after Restart leaves the road sooner, so the lower score must not replace
        // the saved best.
        Assert.True(Score < best);
        Assert.Equal("BEST " + best, Game.highScoreText.text);
        Assert.Equal(best, PlayerPrefs.GetInt("Highscore"));
    }

    [Fact]
    public void RestartRunsAfreshWithANewTimeOfDayAndHomeDoesNotScore()
    {
        Launch();
        Play();
        Run(50);
        Vector3 sun = TimeChanger.instance.transform.forward;
        Game.Restart();
        Assert.Equal(0, Score);
        Assert.NotEqual(sun.y, TimeChanger.instance.transform.forward.y);
        Run(50);
        Assert.True(Score > 0);
        Game.ToMenu();
        Run(50);
        Assert.True(Car.position.z > 4);
        Assert.Equal(0, Score);
    }

    [Fact]
    public void RewardedAdRevivesTheRunOrAddsCoins()
    {
        Launch();
        Play();
        Run(60);
        Game.rotate(true);
        Run(40);
        int score = Score;
        AdsManager ads = Object.FindObjectsOfType<AdsManager>()[0];
        ads.ShowAd(true);
        Run(50);
        Assert.True(Score > score);
        ads.ShowAd(false);
        // The stub's reward is 10 coins and prefs start empty, so the balance is exactly 10.
        Assert.Equal(10, PlayerPrefs.GetInt("Money"));
        Assert.Equal("10", Game.moneyText.text);
    }
}
