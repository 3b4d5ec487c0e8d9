/*
 * Holds shared game state behind a static instance: the coin balance with its labels and save, the
 * round count, pausing and the end-of-round flow. Die counts the round, resets the players and
 * reloads scene 0. It first shows an interstitial ad when the saved deadline has passed and the
 * short-run rules allow it. Start runs on each scene load, shows one-time popups on set round
 * numbers and sets the next ad deadline.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public static GameController instance;
    public static bool PAUSE = false;
    /// <summary>
    /// Set by UI handlers during Update and cleared in LateUpdate, so it lasts one frame.
    /// </summary>
    public static bool InputConsumed = false;

    public int FlyingCoinChance;
    public GameObject JackPotCoin;
    public GameObject PlatformCoin;

    int coins;
    public Text[] coinCounterText;
    public static bool CheckpointSystem;
    public bool useCheckpoints;

    //Interstitital
    public bool shortGamesAdOffsets;
    [Tooltip("Allows you to soften ad frequency on shorter runs EG. X short runs = Interstitial Ad Turn. 0 = no ads on short runs")]
    public int shortGameDeathRatio = 3;
    public int interstitialTimer = 90;
    /// <summary>
    /// Static, so the count of short runs in a row survives the scene reload after each death.
    /// </summary>
    static int successiveShortGames = 0;
    public int scoreThreshold = 1000;

    public static int totalRoundsPlayed;

    public static GameStates currentState = GameStates.MAIN_MENU;

    [SerializeField]
    private int roundNumberToShowFPP;
    [SerializeField]
    private int roundNumberToShowRateMe;

    private bool isResetting = false;

    

    [SerializeField]
    private EmojiHandler[] emojiHandlers;

    /// <summary>
    /// Starts true, so the first Start in each app run always sets a fresh ad deadline; Die sets it
    /// again after an ad is shown.
    /// </summary>
    private static bool shouldResetInterstitialTime = true;

    /// <summary>
    /// Setting the balance updates every counter label, plays a coin sound and pop animation per
    /// label, and saves Coins. Any increase is also added to coinsCollectedThisRound, so going from
    /// 50 to 80 adds 30, while spending leaves that count alone.
    /// </summary>
    public int CoinParam {
        get
        {
            return coins;
        }
        set
        {
            if (value > coins)
                PlayerController.instance.coinsCollectedThisRound += value - coins;

            coins = value;


            for(int i = 0; i < coinCounterText.Length; i ++)
            {
                coinCounterText[i].text = coins.ToString();

                AudioController.Play("Coin");
                if (CoinAnimation.m_anim)
                {
                    CoinAnimation.m_anim.Play("Pop");
                }
            }
            

            PlayerPrefs.SetInt("Coins", coins);
        }
    }

    private void Awake()
    {
        // The first instance wins; a later one removes only this component.
        if (!instance)
        {
            instance = this;

        }
        else
        {
            Destroy(this);
        }
    }

    void Start()
    {
        EnterChallengeLevel.Init();

        totalRoundsPlayed = PlayerPrefs.GetInt("RoundsPlayed");

        // The offer pops up only on that exact round, and only if it was never shown or bought.
        if(totalRoundsPlayed == roundNumberToShowFPP)
        {
            if(PlayerPrefs.GetInt("FPPTime") == 0 && PlayerPrefs.GetInt("HasFPP") != 1)
            {
                UIHandler.instance.PopupFPP();
            }
        }
        
        if(totalRoundsPlayed == roundNumberToShowRateMe)
        {
            if(PlayerPrefs.GetInt("RateMeShown") != 1)
            {
                UIHandler.instance.RateMePopup();
                PlayerPrefs.SetInt("RateMeShown", 1);
                PlayerPrefs.Save();
            }
        }

        // The Interstitial preference holds a time in unscaledTime seconds. With interstitialTimer
        // 90 and Start at 30 seconds, the deadline becomes 120. It is kept across scene loads
        // unless it has passed or a reset was requested.
        if ((PlayerPrefs.GetInt("Interstitial", interstitialTimer * 2) - Time.unscaledTime) <= 0 || shouldResetInterstitialTime)
        {
            PlayerPrefs.SetInt("Interstitial", (int)Time.unscaledTime + interstitialTimer);
            PlayerPrefs.Save();
            shouldResetInterstitialTime = false;
        }

        //on game scene load, get the saved data
        coins = PlayerPrefs.GetInt("Coins");
        for (int i = 0; i < coinCounterText.Length; i++)
        {
            coinCounterText[i].text = coins.ToString();
        }


        AudioController.SetGlobalVolume(PlayerPrefs.GetInt("Mute", 1));

        //cancel christmas notif and prefkey if expired
        if (PlayerPrefs.HasKey("ChristmasUnlock"))
        {
            // ChristmasUnlock holds a DateTime in binary form; once that time is past, the
            // notification is cancelled and the key removed.
            if (System.DateTime.Now > System.DateTime.FromBinary(System.Int64.Parse(PlayerPrefs.GetString("ChristmasUnlock"))))
            {
                NotificationManager.CancelChristmasNotif();
                PlayerPrefs.DeleteKey("ChristmasUnlock");
            }
        }
        


        NotificationManager.Init();
    }

    private void LateUpdate()
    {
        if(Input.GetKeyDown(KeyCode.Alpha9))
        {
            //just for debugging
            this.CoinParam += 100;

        }
        // Cleared after all Update calls, so InputConsumed only reflects this frame.
        InputConsumed = false;

    }

    public void Die()
    {

        // Stops a second death call from running before the scene reloads.
        if(!isResetting)
        {
            isResetting = true;
            totalRoundsPlayed++;
            PlayerPrefs.SetInt("RoundsPlayed", totalRoundsPlayed);

            currentState = GameStates.SOR;
            PlayerController.instance.ResetPlayers();

           
            foreach (EmojiHandler eh in emojiHandlers)
            {
                eh.SaveEmojis();
            }

            //shorter runs
            if(shortGamesAdOffsets)
            {
                if (PlayerController.instance.score < scoreThreshold)
                {
                    successiveShortGames++;
                    // With shortGameDeathRatio 3, short runs 1 and 2 reload straight away and only
                    // the third may reach the ad check. A ratio of 0 skips ads on every short run,
                    // and a run at or above scoreThreshold resets the count.
                    if (shortGameDeathRatio == 0 || successiveShortGames % shortGameDeathRatio != 0)
                    {
                        Reset();
                        return;
                    }
                }
                else
                {
                    successiveShortGames = 0;
                }
            }

            float timeSinceGameStart = Time.unscaledTime;
            if (PlayerPrefs.GetInt("Interstitial") - timeSinceGameStart <= 0)
            {
                //show interstitial ad
                if (AdManager.InterstitialAdAvailable())
                {
                    shouldResetInterstitialTime = true;
                    // Both the finish and failure callbacks reload the scene, so the round ends
                    // either way.
                    AdManager.ShowIntersitialAd(Reset, Reset);
                }
                else
                {
                    Reset();
                    return;
                }
            }
            else
            {
                Reset();
            }

        }

        

    }

    /// <summary>
    /// Refreshes the UI, then reloads scene 0, which starts a new round.
    /// </summary>
    void Reset()
    {
        UIHandler.instance.UpdateUI();
        SceneManager.LoadScene(0);
    }

    

    /// <summary>
    /// Pausing
    /// </summary>
    public void Pause()
    {
        StartCoroutine(PauseRoutine());
    }

    /// <summary>
    /// Waits for the end of the frame, then toggles between stopped (timeScale 0) and normal speed
    /// (1), keeping PAUSE in step.
    /// </summary>
    public IEnumerator PauseRoutine()
    {
        yield return new WaitForEndOfFrame();
        
        if (Time.timeScale > 0)
        {
            Time.timeScale = 0;
            PAUSE = true;

        }
        else if  (Time.timeScale == 0)
        {
            Time.timeScale = 1;
            PAUSE = false;


        }
            
    }

    public void SetGameStateCharacterSelect()
    {
        currentState = GameStates.CHARSELECT;
    }
}
