/*
 * Drives one challenge-level button. On enable it compares the saved progress for its challenge
 * type with the level's ID, marks the button as locked, current or completed, and wires its click
 * to entering the level when allowed. Entering copies the level prefab into an object that
 * survives the scene reload started by GameController.Die. A static flag per type lets one
 * completed button play its unlock animation once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Helper script for entering challenge levels
/// </summary>
public class EnterChallengeLevel : MonoBehaviour
{
    [SerializeField]
    private GameObject levelPrefab;
    private ChallengeModePrefab levelData;
    private Animator m_anim;
    [SerializeField]
    private GameObject unlockedBorder;
    [SerializeField]
    private GameObject timer;

    [SerializeField]
    public challengeTypes challengeType = challengeTypes.christmas;

    /// <summary>
    /// Needs a key for each challengeType in use, which Init adds; RefreshButtonStates indexes it
    /// directly.
    /// </summary>
    public static Dictionary<challengeTypes, bool> ShouldPlayUnlockAnim = new Dictionary<challengeTypes, bool>();
    public static bool ShouldShowOnReload = false;

    public static void Init()
    {
        // Adds challenge types 1 and 2 with false and keeps any flag already set, so repeated
        // calls change nothing.
        for (int i = 1; i < 3; i++)
        {
            if (!ShouldPlayUnlockAnim.ContainsKey((challengeTypes)i))
                ShouldPlayUnlockAnim.Add((challengeTypes)i, false);
        }
    }

    private void Awake()
    {
        m_anim = GetComponent<Animator>();
        levelData = levelPrefab.GetComponent<ChallengeModePrefab>();
    }    

    public void EnterLevel()
    {
        if (challengeType == challengeTypes.christmas)
            AudioController.Play("UI_Xmas_Enter");
        else
            AudioController.Play("UI_Select");

        // The copy is kept across the scene load started by Die and is told which prefab it came
        // from.
        GameObject holder = Instantiate(levelPrefab);
        DontDestroyOnLoad(holder);
        holder.GetComponent<ChallengeModePrefab>().myPrefab = levelPrefab;

        //Set the psuedointerstitial
        PlayerPrefs.SetInt("Interstitial", PlayerPrefs.GetInt("Interstitial") + 5);

        GameController.instance.Die();

    }

    public void SkipPrompt()
    {
        UIHandler.instance.AdventSkipUI.SetActive(true);
    }

    private void OnEnable()
    {
        RefreshButtonStates();
    }

    /// <summary>
    /// Marks input as used for this frame while the pointer or first touch is over UI;
    /// GameController.LateUpdate clears the flag every frame.
    /// </summary>
    private void Update()
    {
        if (EventSystem.current.IsPointerOverGameObject(0) || EventSystem.current.IsPointerOverGameObject())
            GameController.InputConsumed = true;
    }

    public void RefreshButtonStates()
    {
        if (PlayerPrefs.HasKey("ChristmasUnlock"))
            PlayerPrefs.DeleteKey("ChristmasUnlock");

        // Capitalises the enum name and appends Challenge, so christmas gives ChristmasChallenge;
        // the saved value is the highest unlocked level ID, defaulting to 1.
        string key = char.ToUpper(challengeType.ToString()[0]) + challengeType.ToString().Substring(1) + "Challenge";

        Debug.Log(key);

        int latestLevelUnlocked = PlayerPrefs.GetInt(key, 1);
        // Listeners are cleared first so repeated refreshes don't stack; a locked button gets none
        // and does nothing when clicked.
        GetComponent<Button>().onClick.RemoveAllListeners();
        timer.gameObject.SetActive(false);
        // Equal IDs mean this is the level to play next.
        if (latestLevelUnlocked == levelData.levelID)
        {
            // just unlocked 
            m_anim.Play("Idle");

            if(challengeType == challengeTypes.christmas)
            {
                // while on christmas and not having completed the first xmas level yet, show it unlocked (to entice player to go unlock)
                // xmas will still show popup that will show tooltip but will allow you to enter
                if (!PlayerPrefs.HasKey("ChristmasUnlock"))
                {
                    unlockedBorder.SetActive(true);
                    GetComponent<Button>().onClick.AddListener(EnterLevel);
                }    
                else
                {
                    // while on christmas and having completed the xmas level, pop up warning/tooltip of day ending
                    GetComponent<Button>().onClick.AddListener(SkipPrompt);
                    timer.gameObject.SetActive(true);
                }
            }
            else
            {
                unlockedBorder.SetActive(true);
                GetComponent<Button>().onClick.AddListener(EnterLevel);
            }
        }
        else if (latestLevelUnlocked < levelData.levelID)
        {
            //locked
            m_anim.Play("Idle");
            unlockedBorder.SetActive(false);


        }
        else if (latestLevelUnlocked > levelData.levelID)
        {
            // Only the level just below the newest unlock plays the unlock animation, and clearing
            // the flag limits it to one play until the flag is set again.
            if(ShouldPlayUnlockAnim[challengeType] && levelData.levelID == latestLevelUnlocked - 1)
            {
                //play unlock anim
                m_anim.Play("Idle");

                ShouldPlayUnlockAnim[challengeType] = false;
                StartCoroutine(playUnlockAnimAfter(1f));
                
            }    
            else
                m_anim.Play("Unlocked_Idle");

            unlockedBorder.SetActive(false);
            GetComponent<Button>().onClick.AddListener(EnterLevel);

        }
    }

    /// <summary>
    /// Waits in real time, so a timeScale of 0 does not hold the animation back.
    /// </summary>
    IEnumerator playUnlockAnimAfter(float seconds)
    {
        yield return new WaitForSecondsRealtime(seconds);
        m_anim.Play("Unlock");
        if(challengeType == challengeTypes.christmas)
            AudioController.Play("UI_Xmas_Win");

    }
    
}
