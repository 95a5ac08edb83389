// Plays Unity's part: builds what the game's scene would hold, runs frames, and presses the UI
// buttons named on standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>Starts a new launch and creates what the game's scene holds.</summary>
    public static void Build()
    {
        Engine.NewLaunch();
        GameObject tutorial = new GameObject("Tutorial");
        tutorial.SetActive(false);
        new GameObject("Sun").AddComponent<TimeChanger>();
        GameObject map = new GameObject("Map");
        MapManager mapManager = map.AddComponent<MapManager>();
        // These fields are assigned after AddComponent, which has already run Awake without them;
        // Start runs later, in the first Engine.Frame, and by then they are set.
        mapManager.MapGO = map;
        mapManager.allRoads = new List<GameObject>();
        mapManager.roadPrefabs.Add(Piece("Straight", new Vector3(0, 0, 4), 0));
        // The Turn piece's next piece attaches at the middle of its left edge, turned -90 about y,
        // so the road heads along -x after it.
        mapManager.roadPrefabs.Add(Piece("Turn", new Vector3(-2, 0, 2), -90));
        CoinManager coinManager = new GameObject("CoinManager").AddComponent<CoinManager>();
        coinManager.changePercentage = 30;
        coinManager.coinPrefab = Prefab("Coin", new Vector3(0, 0, 0), new Vector3(0.5f, 0.5f, 0.5f), true);
        coinManager.coinPrefab.AddComponent<Coin>().rotateSpeed = 5;
        new GameObject("GPGames").AddComponent<GPGames>();
        new GameObject("AdsManager").AddComponent<AdsManager>();
        new GameObject("MenuManager").AddComponent<MenuManager>().tutorialPanel = tutorial;
        GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
        game.scoreText = new GameObject("Score").AddComponent<Text>();
        game.scoreText.text = "0";
        game.highScoreText = new GameObject("Best").AddComponent<Text>();
        game.moneyText = new GameObject("Money").AddComponent<Text>();
        game.mapManager = mapManager;
        // The player's box spans y 0 to 1 above its origin, so Player's raycast from half a unit
        // up starts inside this box and does not hit it.
        game.playerPrefab = Prefab("Player", new Vector3(0, 0.5f, 0), new Vector3(1, 1, 1), false);
        game.playerPrefab.AddComponent<Player>();
        // Engine.Triggers only checks pairs where one box's object has a Rigidbody, so without
        // this the player never meets a coin.
        game.playerPrefab.AddComponent<Rigidbody>();
        game.carPrefab = new GameObject("Car");
        game.carPrefab.SetActive(false);
        game.carPrefab.AddComponent<CarPrefab>();
        game.carMat = new Material();
    }

    /// <summary>
    /// Prefabs start inactive, so they get no Awake, Start or updates, and raycasts and triggers
    /// skip them; the copies Instantiate makes are active.
    /// </summary>
    static GameObject Prefab(string name, Vector3 center, Vector3 size, bool isTrigger)
    {
        GameObject prefab = new GameObject(name);
        prefab.SetActive(false);
        BoxCollider box = prefab.AddComponent<BoxCollider>();
        (box.center, box.size, box.isTrigger) = (center, size, isTrigger);
        return prefab;
    }

    /// <summary>4 by 4 from its origin along z; the next piece attaches at attach, turned by turn.</summary>
    static GameObject Piece(string name, Vector3 attach, float turn)
    {
        // The box covers x -2 to 2, z 0 to 4 and y -0.1 to 0.1, so a car standing on it sits at y
        // 0.1.
        GameObject piece = Prefab(name, new Vector3(0, 0, 2), new Vector3(4, 0.2f, 4), false);
        GameObject point = new GameObject("AttachPoint");
        // The point is parented so Instantiate copies it with the piece and repoints the copy's
        // Road.attachpoint to the copied child.
        point.transform.SetParent(piece.transform);
        point.transform.localPosition = attach;
        point.transform.localRotation = Quaternion.Euler(new Vector3(0, turn, 0));
        piece.AddComponent<Road>().attachpoint = point.transform;
        return piece;
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        // An optional first argument seeds Random, so runs with the same seed and the same
        // commands roll the same values; a non-number throws here, outside the loop.
        if (args.Length > 0) UnityEngine.Random.InitState(int.Parse(args[0]));
        Scene.Build();
        // One frame runs every Start before the first Show, which reads a player that Build itself
        // does not create.
        Engine.Frame();
        Show();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                // Empty entries are dropped, so extra spaces do not matter; a blank line leaves no
                // words and ends in the error message below.
                Press(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                // Invoke wraps an exception thrown inside the called method, so the inner one
                // carries the game's own message.
                Console.WriteLine("error: cannot do '" + line + "': " + (e.InnerException ?? e).Message);
            }
            Show();
        }
    }

    /// <summary>
    /// "wait N" runs N frames. Any other command is Type.Method followed by arguments, for example
    /// "Player.rotate true", which calls rotate(true) on the first active Player. Each word is
    /// converted to its parameter's type, and a missing public method fails in Invoke.
    /// </summary>
    static void Press(string[] words)
    {
        if (words[0] == "wait")
        {
            for (int n = int.Parse(words[1]); n > 0; n--) Engine.Frame();
            return;
        }
        string[] name = words[0].Split('.');
        MonoBehaviour target = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().First(b => b.GetType().Name == name[0]);
        MethodInfo method = target.GetType().GetMethod(name[1]);
        method.Invoke(target, words.Skip(1).Select((arg, i) => Convert.ChangeType(arg, method.GetParameters()[i].ParameterType)).ToArray());
    }

    static void Show()
    {
        GameManager game = GameManager.instance;
        Transform car = game.player.transform;
        Vector3 heading = car.forward, sun = TimeChanger.instance.transform.forward;
        RaycastHit hit;
        // Casts down from half a unit above the car, as Player does, to name the piece under it,
        // or none once the car has left the road.
        string road = Physics.Raycast(car.position + Vector3.up * 0.5f, Vector3.down, out hit, 10) ? hit.collider.gameObject.name : "none";
        string tutorial = MenuManager.instance.tutorialPanel.activeSelf ? " | TUTORIAL" : "";
        // The sun value is the elevation TimeChanger.ChangeTime set: Euler(30, 0, 0) gives a
        // forward of (0, -sin 30°, cos 30°), which prints as 30. The heading is 0 along +z, 90
        // along +x and -90 along -x.
        Console.WriteLine($"score {game.scoreText.text} | {game.highScoreText.text} | coins {game.moneyText.text}{tutorial} | sun {Degrees(-sun.y, sun.z):0}"
            + $" | car x {car.position.x:0.0} z {car.position.z:0.0} heading {Degrees(heading.x, heading.z):0} | road {road}");
    }

    static double Degrees(float y, float x) => Math.Atan2(y, x) * 180 / Math.PI;
}
