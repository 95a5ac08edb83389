/*
 * Sets up Google Play Games as Unity's social platform on start, signs the user in, and sends high
 * scores and achievement unlocks to it for other scripts through the static instance.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class GPGames : MonoBehaviour
{
    public static GPGames instance;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // The configuration must be initialized before Activate, which makes PlayGamesPlatform the
        // object behind the Social calls below.
        PlayGamesClientConfiguration clientConfig = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(clientConfig);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        LogIn();
    }

    public void LogIn() {
        Social.localUser.Authenticate((bool success) => {
            // Once authentication answers, the locally stored best score (0 if none is stored) is
            // sent to the leaderboard.
            Social.ReportScore(PlayerPrefs.GetInt("Highscore", 0), "LEADERBOARD_ID_HIGHSCORE", (bool success2) => {
                return;
            });
            return;
        });
    }

    public void OnShowLeaderBoard()
    {
        ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI("LEADERBOARD_ID_HIGHSCORE");
    }

    public void UnlockAchievement(string id) {
        // Progress 100 marks the achievement as fully complete; the result is ignored.
        Social.ReportProgress(id, 100, succes => { return; });
    }

    public void OnAddScoreToLeaderBoard(long score)
    {
        if (Social.localUser.authenticated)
        {
           Social.ReportScore(score, "LEADERBOARD_ID_HIGHSCORE", (bool success) =>
               {
                   if (success)
                   {
                       Debug.Log("Update Score Success");
                   }
                   else
                   {
                       Debug.Log("Update Score Fail");
                   }
               });
        }
    }

    public void ShowAchievements()
    {
        Social.ShowAchievementsUI();
    }
}
