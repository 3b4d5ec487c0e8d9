/*
 * Sets up Google Play Games as the Social platform, signs the player in, and opens a leaderboard
 * on request.
 */
using UnityEngine;
using GooglePlayGames;

using UnityEngine.SocialPlatforms;
using System;
using GooglePlayGames.BasicApi;

public class GameCenterHandler : MonoBehaviour
{
    private static Action<bool> mk;
    /// <summary>
    /// Static, so setup runs once per app run even when the scene reloads and Start runs again.
    /// </summary>
    static bool init = false;

    // Use this for initialization
    void Start()
    {
        if (!init)
        {
            init = true;
            PlayGamesClientConfiguration config = new
            PlayGamesClientConfiguration.Builder()
                .Build();

            PlayGamesPlatform.InitializeInstance(config);

            PlayGamesPlatform.DebugLogEnabled = true;

            PlayGamesPlatform.Activate();

            

            // authenticate user:
            Social.localUser.Authenticate(ProcessAuthentication);
            Debug.Log("Attempting initialisation");

        }

    }
    //Process authentication
    void ProcessAuthentication(bool success)
    {
        if (success)
        {
            

            Debug.Log("Authentication successful");
        }
        else
        {
            Debug.Log("Failed to authenticate");
        }
    }
    //Process loaded achievements
    void ProcessLoadedAchievements(IAchievement[] achievements)
    {
        // Logs how many achievements came back, then reports Achievement01 at 100 percent.
        if (achievements.Length == 0)
            Debug.Log("Error: no achievements found");
        else
            Debug.Log("Got " + achievements.Length + " achievements");

        //Report Progress
        Social.ReportProgress("Achievement01", 100.0, (bool result) =>
        {
            if (result)
                Debug.Log("Successfully reported achievement progress");
            else
                Debug.Log("Failed to report achievement");
        });
    }

    public void ShowLeaderBoard()
    {
        // Retries sign-in when needed; the result arrives through ProcessAuthentication, and if
        // the player is still not signed in at the next check, no leaderboard is shown.
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate(ProcessAuthentication);
        }

        if (Social.localUser.authenticated)
        {
            
            PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
        }
    }
}
