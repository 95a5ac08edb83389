/*
 * Runs each run's lifecycle: it builds the player with its car, turns forward distance into score,
 * and keeps score, best score and money in PlayerPrefs and on the UI texts. SpawnPlayer, Restart
 * and ToMenu each destroy the current player, build a new one at (0, 4, 0) and rebuild the road
 * through MapManager. They differ in whether the run is live and which road rebuild they call.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public bool GameStart = false;
    public Text scoreText;
    public Text highScoreText;
    public Text moneyText;
    public static GameManager instance;
    public GameObject player;
    public GameObject playerPrefab;
    public MapManager mapManager;
    [HideInInspector]
    public GameObject carPrefab;
    Player playerScript;
    /// <summary>
    /// The z the player must pass for the next point; it is reset to 1 with each new player.
    /// </summary>
    float nextScoreZ = 1;
    long score = 0;
    public Material carMat;
    void Start()
    {
        instance = this;
        highScoreText.text = "BEST " + PlayerPrefs.GetInt("Highscore").ToString();
        moneyText.text = PlayerPrefs.GetInt("Money").ToString();
        CreateCarMaterial(carMat);
        SpawnPlayer();
    }

    /// <summary>
    /// Rebuilds the player without touching score or GameStart, so AdsManager's revive can call it
    /// and carry on the run; the road returns to menu mode until MapManager.StartGame is called.
    /// </summary>
    public void SpawnPlayer() {
        Destroy(player);
        GameObject newPlayer = Instantiate(playerPrefab, new Vector3(0, 4, 0), Quaternion.identity);
        GameObject newCar = Instantiate(carPrefab,newPlayer.transform);
        playerScript = newPlayer.GetComponent<Player>();
        playerScript.rotateMult = newCar.GetComponent<CarPrefab>().handling;
        playerScript.movementMult = newCar.GetComponent<CarPrefab>().speed;
        player = newPlayer;
        playerScript.carModel = newCar.GetComponent<CarPrefab>();
        

        nextScoreZ = 1;

        // The player is assigned before the road rebuild, since the new roads take their player
        // from MapManager.
        mapManager.player = player;
        mapManager.RestartMenu();
        TimeChanger.instance.ChangeTime();
    }

    public void StartGame(bool start) {
        // A missing First key reads as 1, so the setup runs once, until FirstStartup stores 0.
        if (PlayerPrefs.GetInt("First", 1) == 1)
        {
            FirstStartup();
        }
        GameStart = start;
        if (start) {
            scoreText.text = "0";
            score = 0;
        }
    }

    public void CreateCarMaterial(Material oldMat)
    {
        // Each RGB channel gets a random value from 0 to 1 with full alpha; the material is
        // changed in place, so every renderer using carMat takes the new color.
        oldMat.color = new Color(Random.value, Random.value, Random.value, 1.0f);
    }

    private void FixedUpdate()
    {
        if (GameStart)
        {
            // Example: at z 1.2 with nextScoreZ 1, score becomes 1 and nextScoreZ 2.2; at most one
            // point is added per physics step.
            if (player.transform.position.z > nextScoreZ)
            {
                scoreText.text = (int.Parse(scoreText.text) + 1).ToString();
                nextScoreZ = player.transform.position.z + 1.0f;
                score++;
                // Speed rises 0.001 per point, so 100 points add 0.1.
                playerScript.speedMult += 0.001f;
                if (score >= 100)
                {
                    // Score grows by one at a time, so each listed value is hit exactly once per
                    // run.
                    switch (score)
                    {
                        case 100:
                            GPGames.instance.UnlockAchievement("ACHIEVEMENT_ID_SCORE_100");
                            break;
                        case 200:
                            GPGames.instance.UnlockAchievement("ACHIEVEMENT_ID_SCORE_200");
                            break;
                        case 300:
                            GPGames.instance.UnlockAchievement("ACHIEVEMENT_ID_SCORE_300");
                            break;
                        case 500:
                            GPGames.instance.UnlockAchievement("ACHIEVEMENT_ID_SCORE_500");
                            break;
                        case 1000:
                            GPGames.instance.UnlockAchievement("ACHIEVEMENT_ID_SCORE_1000");
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unlike ToMenu, the run starts at once on random roads and the car gets a new color.
    /// </summary>
    public void Restart() {
        Destroy(player);
        GameObject newPlayer = Instantiate(playerPrefab, new Vector3(0, 4, 0), Quaternion.identity);
        GameObject newCar = Instantiate(carPrefab, newPlayer.transform);
        player = newPlayer;
        playerScript = newPlayer.GetComponent<Player>();
        playerScript.rotateMult = newCar.GetComponent<CarPrefab>().handling;
        playerScript.movementMult = newCar.GetComponent<CarPrefab>().speed;
        playerScript.carModel = newCar.GetComponent<CarPrefab>();
        scoreText.text = "0";
        score = 0;
        nextScoreZ = 1;
        GameStart = true;
        mapManager.player = player;
        mapManager.Restart();
        CreateCarMaterial(carMat);
        TimeChanger.instance.ChangeTime();
    }

    public void rotate(bool toLeft) {
        player.GetComponent<Player>().rotate(toLeft);
    }

    public void stopRotate() {
        player.GetComponent<Player>().stopRotate();
    }

    public void ToMenu() {
        Destroy(player);
        GameObject newPlayer = Instantiate(playerPrefab, new Vector3(0, 4, 0), Quaternion.identity);
        GameObject newCar = Instantiate(carPrefab, newPlayer.transform);
        player = newPlayer;
        playerScript = newPlayer.GetComponent<Player>();
        playerScript.rotateMult = newCar.GetComponent<CarPrefab>().handling;
        playerScript.movementMult = newCar.GetComponent<CarPrefab>().speed;
        playerScript.carModel = newCar.GetComponent<CarPrefab>();
        scoreText.text = "0";
        score = 0;
        nextScoreZ = 1;
        GameStart = false;
        mapManager.player = player;
        mapManager.RestartMenu();
        TimeChanger.instance.ChangeTime();
    }

    public void Die() {
        // The shown text is used, not the score field; only a strictly higher score is saved and
        // sent to the leaderboard.
        int currentScore = int.Parse(scoreText.text);
        int highscore = PlayerPrefs.GetInt("Highscore");

        if (currentScore > highscore) {
            highScoreText.text = "BEST " +  currentScore.ToString();
            PlayerPrefs.SetInt("Highscore", currentScore);
            GPGames.instance.OnAddScoreToLeaderBoard(currentScore);
        }
    }

    public void pickupMoney()
    {
        // PlayerPrefs holds the money total; each pickup adds 1, and from 1000 up every pickup
        // reports the achievement again.
        int currentMoney = PlayerPrefs.GetInt("Money");
        currentMoney += 1;
        PlayerPrefs.SetInt("Money", currentMoney);
        moneyText.text = currentMoney.ToString();
        if (currentMoney >= 1000)
            GPGames.instance.UnlockAchievement("ACHIEVEMENT_ID_MONEY_1000");
    }

    /// <summary>
    /// Sets an absolute total; AdsManager passes the stored money plus the reward amount.
    /// </summary>
    public void ChangeMoney(int newMoney)
    {
        PlayerPrefs.SetInt("Money", newMoney);
        moneyText.text = newMoney.ToString();
    }

    void FirstStartup() {
        PlayerPrefs.SetInt("First", 0);
        PlayerPrefs.SetInt("Money", 0);
        MenuManager.instance.showTutorial(true);
        GPGames.instance.UnlockAchievement("ACHIEVEMENT_ID_FIRST_START");
    }
}
