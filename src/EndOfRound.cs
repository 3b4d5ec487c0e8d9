/*
 * Runs the end-of-round screen. On enable it plays the fail sound, sets which buttons can be used
 * and animates two sliders: one for rounds left until the ad-paid jackpot wheel, one for coins
 * still needed to unlock a character. The jackpot countdown lives in the JackpotTurns preference,
 * which is read on enable and lowered by one on disable. The coin total comes from
 * GameController.CoinParam. A completed video ad multiplies the round's coins and restarts the
 * countdown. Paying unlockCost rolls a rarity, and Unlock draws a random skin from the matching
 * PlayerController pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EndOfRound : MonoBehaviour
{
    /// <summary>
    /// Coins still missing for an unlock, written when the player taps unlock without enough coins.
    /// </summary>
    public static int valRemaining = 0;
    //Default game over screen
    public Slider jackPotSlider;
    /// <summary>
    /// Shows the coins still needed, unlockCost - CoinParam, so it falls toward zero as the balance
    /// grows.
    /// </summary>
    public Slider coinSlider;
    public Button jackPotButton;
    /// <summary>
    /// Rounds in one jackpot cycle; also the jackpot slider's maximum and the countdown value after
    /// a spin.
    /// </summary>
    public int turnsBetweenJackpot = 10;
    /// <summary>
    /// Rounds left before the wheel can be spun, loaded from JackpotTurns in OnEnable and saved
    /// back one lower in OnDisable.
    /// </summary>
    private int turnsUntilJackpot;
    //within jackpot panel
    public int unlockCost = 50;
    public GameObject jackPotPanel;
    public Text jackPotResultText;
    public Text addedCoinsResultText;
    [SerializeField]
    private Text[] MultiplierTextContainers;
    [SerializeField]
    private Text CollectedCoins;
    public Text[] gameOverText;


    public GameObject multiplierObject;

    public GameObject scrollRectContents;
    public ScrollRect scroll;

    public Button unlockCharButton;

    /// <summary>
    /// Count of characters bought with coins, persisted as TotalUnlocks and compared with
    /// rarityUnlocks.
    /// </summary>
    private int characterUnlocks;
    /// <summary>
    /// Read per rarity index alongside unlockChance in the unlock roll; the loop is bounded by
    /// unlockChance.Length, so this array needs at least that many entries.
    /// </summary>
    public int[] rarityUnlocks;
    /// <summary>
    /// Thresholds per rarity index, checked in order against a 0..99 roll; the first index whose
    /// value is above the roll is chosen.
    /// </summary>
    public int[] unlockChance;


    private void Start()
    {
        
    }
    private void Awake()
    {
        // Starts the sliders at the saved values so the OnEnable animation moves from the last
        // shown state; with no saved countdown the jackpot slider starts full.
        jackPotSlider.value = PlayerPrefs.GetInt("JackpotTurns",turnsBetweenJackpot);
        this.coinSlider.value = this.unlockCost - GameController.instance.CoinParam;
        characterUnlocks = PlayerPrefs.GetInt("TotalUnlocks");

    }

    private void OnEnable()
    {
        Debug.Log("On Enable End Of Round Script");
        AudioController.Play("Fail");

        PlayerPrefs.SetInt("TotalUnlocks", characterUnlocks);

        // The unlock button is usable only when the player can pay unlockCost; otherwise it also
        // plays its locked animation.
        if (GameController.instance.CoinParam >= unlockCost)
            this.unlockCharButton.interactable = true;
        else
        {
            this.unlockCharButton.interactable = false;
            this.unlockCharButton.GetComponent<Animator>().Play("IdleLocked");
        }

        // The jackpot button is hidden when the ad network is not initialised or has no rewarded
        // video, except in the Editor, where it stays visible.
        if (!AdManager.HZInitialized() || !AdManager.IncentivizedAdAvaialable())
        {
            if (!Application.isEditor)
                this.jackPotButton.gameObject.SetActive(false);
            else
                this.jackPotButton.gameObject.SetActive(true);
        }
        else
        {
            this.jackPotButton.gameObject.SetActive(true);
        }

        
        // On the very first round the countdown starts over at a full cycle.
        if(GameController.totalRoundsPlayed == 0)
        {
            PlayerPrefs.SetInt("JackpotTurns", this.turnsBetweenJackpot);

        }
        this.turnsUntilJackpot = PlayerPrefs.GetInt("JackpotTurns");

        this.jackPotSlider.maxValue = this.turnsBetweenJackpot;

        

        // Animates both sliders over two seconds toward their new targets.
        StartCoroutine(LerpSliders(2f));


        // Spinning is offered when one round or less is left; OnDisable lowers the value only
        // afterwards. With zero coins collected this round, the button stays interactable but
        // shows the locked animation, and JackpotbuttonPress then explains why.
        if (this.turnsUntilJackpot <= 1)
        {
            if (AdManager.IncentivizedAdAvaialable() || Application.isEditor)
            {
                this.jackPotButton.interactable = true;
                if (PlayerController.instance.coinsCollectedThisRound == 0)
                    this.jackPotButton.GetComponent<Animator>().Play("IdleLocked");
            }
            else
            {
                this.jackPotButton.interactable = false;
                this.jackPotButton.GetComponent<Animator>().Play("IdleLocked");
            }
                
            
        }
        else
        {
            this.jackPotButton.interactable = false;
            this.jackPotButton.GetComponent<Animator>().Play("IdleLocked");
        }
            
        
    }

    /// <summary>
    /// Moves both sliders linearly from their current values to their targets over lerpTime
    /// seconds: the jackpot slider to turnsUntilJackpot - 1 and the coin slider to unlockCost -
    /// CoinParam. Example: lerpTime 2 and one 0.5 s frame give t = 0.25, a quarter of the way. It
    /// uses Time.deltaTime, so it stalls while timeScale is 0, and Mathf.Lerp clamps the overshoot
    /// on the last frame.
    /// </summary>
    private IEnumerator LerpSliders(float lerpTime)
    {
        float timer = 0f;
        float startingCoinVal = this.coinSlider.value;
        float startingJackpotVal = this.jackPotSlider.value;
        while (timer < lerpTime)
        {
            timer += Time.deltaTime;
            float t = timer / lerpTime;

            this.jackPotSlider.value = Mathf.Lerp(startingJackpotVal, this.turnsUntilJackpot - 1, t);
            this.coinSlider.value = Mathf.Lerp(startingCoinVal, this.unlockCost - GameController.instance.CoinParam, t);
            yield return null;
        }

    }

    private void OnDisable()
    {
        // Counts this round toward the jackpot, staying between 0 and a full cycle. After a spin,
        // turnsUntilJackpot is turnsBetweenJackpot + 1, so with 10 it becomes clamp(10, 0, 10) =
        // 10, a fresh cycle.
        this.turnsUntilJackpot = Mathf.Clamp(this.turnsUntilJackpot - 1, 0, this.turnsBetweenJackpot);
        PlayerPrefs.SetInt("JackpotTurns", this.turnsUntilJackpot);

        PlayerPrefs.Save();

        // Stops any running slider animation, then snaps both sliders to their final values so the
        // next enable starts from them.
        StopAllCoroutines();
        coinSlider.value = this.unlockCost - GameController.instance.CoinParam;
        jackPotSlider.value = this.turnsUntilJackpot;

    }


    /// <summary>
    /// Jackpot Logic
    /// </summary>
    
    public void JackpotbuttonPress()
    {
        
        // The wheel multiplies coins from this round, so with none there is nothing to win and the
        // player gets a popup instead.
        if(PlayerController.instance.coinsCollectedThisRound > 0)
        {
            AudioController.Play("Jackpot_Enter");
            this.jackPotPanel.SetActive(true);

            // Hides the game-over labels while the jackpot panel covers the screen.
            for(int i = 0; i < gameOverText.Length; i ++)
            {
                gameOverText[i].gameObject.SetActive(false);
            }
            CollectedCoins.text = PlayerController.instance.coinsCollectedThisRound.ToString();
        }
        else
        {
            UIPopup.DisplayTextSingleButton("Earn coins during a round to spin the Wheel!", "Okay", null);
            jackPotButton.GetComponent<Animator>().SetTrigger("IdleLocked");
        }
        
    }
    /// <summary>
    /// If they decide to watch the ad
    /// </summary>
    public void Yes()
    {

        // Only AdSuccess grants the spin; a fetch failure just closes the popup, and a skip shows
        // a message.
        AdManager.ShowVideoAd(AdSuccess, AdFetchFail, UserCancelledAd);

    }
    private void AdSuccess()
    {

        this.jackPotPanel.GetComponent<Animator>().Play("Spin");

        AudioController.Play("Jackpot_Spin");

        // Set one above a full cycle so that OnDisable's decrement lands exactly on
        // turnsBetweenJackpot.
        this.turnsUntilJackpot = this.turnsBetweenJackpot + 1;
        this.createJackpotIllusion();
        
    }

    /// <summary>
    /// Applies the real result of Jackpot.JackPot and fills the wheel display around it. Only val -
    /// coinsCollectedThisRound is added, so 20 coins with a x3 roll show 60 and add 40. Because
    /// CoinParam's setter counts increases into coinsCollectedThisRound, that count becomes 60 too.
    /// The decoy labels come from jackpotMultiples, so that list must contain the rolled value plus
    /// at least two others.
    /// </summary>
    public void createJackpotIllusion()
    {
       

        
        int jackpot = Mathf.RoundToInt(Jackpot.JackPot());
        int val = PlayerController.instance.coinsCollectedThisRound * jackpot;
        this.addedCoinsResultText.text = val.ToString();

        GameController.instance.CoinParam += val - PlayerController.instance.coinsCollectedThisRound;
        this.MultiplierTextContainers[1].text = "X " + jackpot.ToString();

        List<int> multiples = new List<int>();

        for (int i = 0; i < Jackpot.instance.jackpotMultiples.Length; i++)
        {
            
            multiples.Add(Mathf.RoundToInt(Jackpot.instance.jackpotMultiples[i].jackPotMultiplier));
            
        }

        // Removes the real multiplier so the decoys differ from it; the second removal below keeps
        // the two decoys apart.
        multiples.RemoveAt(multiples.FindIndex(x => x == jackpot));

        int rand = Random.Range(0, multiples.Count);
        this.MultiplierTextContainers[0].text = "X " + multiples[rand].ToString();
        multiples.RemoveAt(rand);
        rand = Random.Range(0, multiples.Count);
        this.MultiplierTextContainers[2].text = "X " + multiples[rand].ToString();

        this.jackPotButton.interactable = false;
        this.jackPotButton.GetComponent<Animator>().SetTrigger("IdleLocked");
        // Fills the slider; LerpSliders then eases it to turnsUntilJackpot - 1, which is a full
        // cycle after the reset in AdSuccess.
        this.jackPotSlider.value = this.jackPotSlider.maxValue;

        if(GameController.instance.CoinParam >= unlockCost)
        {
            this.unlockCharButton.interactable = true;
            this.unlockCharButton.GetComponent<Animator>().SetTrigger("Idle");
        }

        // Pushes the next interstitial deadline interstitialTimer seconds past now;
        // GameController.Die reads it.
        PlayerPrefs.SetInt("Interstitial", (int)Time.unscaledTime + GameController.instance.interstitialTimer);
        StartCoroutine(LerpSliders(1f));
    }

    /// <summary>
    /// Spends unlockCost on a random character. If every rarity pool is empty, only a popup
    /// appears; if the balance is short, a popup appears and valRemaining is set.
    /// </summary>
    public void UnlockRandomCharacter()
    {
        if(PlayerController.instance.uncommons.Count == 0 && PlayerController.instance.commons.Count == 0 && PlayerController.instance.rares.Count == 0 && PlayerController.instance.epics.Count == 0)
        {
            UIPopup.DisplayTextSingleButton("There are no more characters to unlock.", "Okay", null);
        }
        else if(GameController.instance.CoinParam >= unlockCost)
        {
            AudioController.Play("Bonus");
            AudioController.Play("UI_Purchase");
            // Rolls 0..99, because the int overload excludes the maximum.
            int randomVal = Random.Range(0, 100);

            // Example: with thresholds {60, 85, 97, 100}, a roll of 70 fails 60 and passes 85, so
            // index 1 is taken.
            for (int i = 0; i < unlockChance.Length; i ++)
            {
                if(rarityUnlocks[i] > characterUnlocks)
                {
                    //recalc and prevent rarities unlocking early;
                    randomVal = 0;
                    i -= 2;
                }

                else if(randomVal < unlockChance[i])
                {
                    // The index is cast straight to RarityLevel, so the array order must match the
                    // enum; an index with no case unlocks nothing but still costs coins.
                    switch((RarityLevel)i)
                    {
                        case RarityLevel.COMMON:
                            Unlock(RarityLevel.COMMON);
                            break;
                        case RarityLevel.UNCOMMON:
                            Unlock(RarityLevel.UNCOMMON);
                            break;
                        case RarityLevel.RARE:
                            Unlock(RarityLevel.RARE);
                            break;
                        case RarityLevel.EPIC:
                            Unlock(RarityLevel.EPIC);
                            break;
                    }
                    //random chance of rarity hit, choose character after selecting rarity
                    //flag as unlocked
                    break;
                }
            }
            // The cost and the counter apply whenever any pool is non-empty.
            GameController.instance.CoinParam -= unlockCost;
            characterUnlocks++;
            PlayerPrefs.SetInt("TotalUnlocks", characterUnlocks);
            PlayerPrefs.Save();

            // Once the balance drops below the cost, the button locks and the coin slider animates
            // to the new shortfall.
            if (GameController.instance.CoinParam < unlockCost)
            {
                unlockCharButton.interactable = false;
                unlockCharButton.GetComponent<Animator>().SetTrigger("IdleLocked");
                StartCoroutine(LerpSliders(1f));
            } 
        }
        else
        {
            UIPopup.DisplayTextSingleButton("You need ## More coins to unlock a new character", "Okay", null);
            valRemaining = unlockCost - GameController.instance.CoinParam;
        }

        
    }

    /// <summary>
    /// Picks a random skin id from the pool for this level, unlocks it by name in SkinManager and
    /// removes it from the pool so it cannot be drawn again. Empty pools pass the call on: COMMON
    /// to UNCOMMON, UNCOMMON to COMMON or else RARE, RARE to UNCOMMON or else EPIC, and EPIC to
    /// RARE. The reward screen then shows the skin's two models and wires the equip button to that
    /// id.
    /// </summary>
    void Unlock(RarityLevel level)
    {
        string skinName = string.Empty;
        int id = 0;
        if(level == RarityLevel.COMMON)
        {
            if (PlayerController.instance.commons.Count == 0)
            {
                Unlock(RarityLevel.UNCOMMON);
                // Returns after passing the call on, so the reward code at the end runs once, for
                // the skin the inner call chose.
                return;
            }
            else
            {
                int rand = Random.Range(0, PlayerController.instance.commons.Count);
                id = PlayerController.instance.commons[rand];
                SkinManager.UnlockChar(PlayerController.instance.skinInfo[id].name);
                PlayerController.instance.commons.RemoveAt(rand);
            }
                
        }
        if (level == RarityLevel.UNCOMMON)
        {
            if (PlayerController.instance.uncommons.Count == 0)
            {
                //unlock common

                if (PlayerController.instance.commons.Count != 0)
                    Unlock(RarityLevel.COMMON);
                else
                    Unlock(RarityLevel.RARE);

                return;
            }
            else
            {
                int rand = Random.Range(0, PlayerController.instance.uncommons.Count);
                id = PlayerController.instance.uncommons[rand];
                SkinManager.UnlockChar(PlayerController.instance.skinInfo[id].name);
                PlayerController.instance.uncommons.RemoveAt(rand);
            }
               
        }
        if (level == RarityLevel.RARE)
        {
            if (PlayerController.instance.rares.Count == 0)
            {
                //unlock uncommon

                if (PlayerController.instance.uncommons.Count != 0)
                    Unlock(RarityLevel.UNCOMMON);
                else
                    Unlock(RarityLevel.EPIC);

                return;
            }
            else
            {
                int rand = Random.Range(0, PlayerController.instance.rares.Count);
                id = PlayerController.instance.rares[rand];
                SkinManager.UnlockChar(PlayerController.instance.skinInfo[id].name);
                PlayerController.instance.rares.RemoveAt(rand);
            }
               
        }
        if (level == RarityLevel.EPIC)
        {
            if (PlayerController.instance.epics.Count == 0)
            {
                //unlock rare
                Unlock(RarityLevel.RARE);
                return;
            }
            else
            {
                int rand = Random.Range(0, PlayerController.instance.epics.Count);
                id = PlayerController.instance.epics[rand];
                SkinManager.UnlockChar(PlayerController.instance.skinInfo[id].name);
                PlayerController.instance.epics.RemoveAt(rand);
            }
                
        }

        // Takes the newest entry of unlockedCharacters as the name of the skin just unlocked.
        RewardMeshSpawner.instance.SetObjectsToSpawn(PlayerController.instance.skinInfo[id].player1Model, PlayerController.instance.skinInfo[id].player2Model, SkinManager.unlockedCharacters[SkinManager.unlockedCharacters.Count-1]);

        skinName = SkinManager.unlockedCharacters[SkinManager.unlockedCharacters.Count - 1];

        UIHandler.instance.Reward_UI.SetActive(true);



        // Clears listeners from earlier rewards so the button equips only this skin.
        RewardMeshSpawner.instance.equipNowButton.onClick.RemoveAllListeners();
        RewardMeshSpawner.instance.equipNowButton.onClick.AddListener(
            () => ChangeSkinAndPlay(id));
        SkinManager.SavePurchases();
    }
    /// <summary>
    /// Resets both players and applies the chosen skin, then ends the round through Die, which
    /// reloads the scene.
    /// </summary>
    void ChangeSkinAndPlay(int id)
    {
        PlayerController.instance.Players[0].Reset();
        PlayerController.instance.Players[1].Reset();
        PlayerController.instance.SetSkin(id);
        GameController.instance.Die();
    }

    /// <summary>
    /// Ad failure and cancel callbacks
    /// </summary>
    private void AdFetchFail()
    {
        UIPopup.Close();
    }
    private void UserCancelledAd()
    {
        this.turnsUntilJackpot = 11;
        UIPopup.DisplayTextSingleButton("No reward given because ad was skipped", "Okay", null);
    }


    /// <summary>
    /// Escape closes the jackpot panel. While the reward screen is open, Escape is only marked as
    /// consumed and the screen stays up.
    /// </summary>
    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(jackPotPanel.activeInHierarchy)
            {
                jackPotPanel.SetActive(false);
                UIHandler.ESCConsumed = true;
            }
            if(UIHandler.instance.Reward_UI.activeInHierarchy)
            {
                UIHandler.ESCConsumed = true;
            }
        }
    }
}
