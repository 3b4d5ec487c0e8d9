/*
 * Shows and hides the UI panels to match GameController.currentState, which Update checks every
 * frame. Escape is handled in LateUpdate through the static ESCConsumed flag, which other scripts
 * set during their Update and which is cleared at the end of every LateUpdate. Start also decides
 * whether the FPP button is shown and whether the one-time unlock popup appears.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIHandler : MonoBehaviour {
	private const string popupID = "KittenCharacter";

	[SerializeField]
	private GameObject Game_UI;       	
	[SerializeField]
	private GameObject SOR_UI;        	
	[SerializeField]
	private GameObject EOR_UI;        	
	[SerializeField]
	private GameObject CharacterSelect_UI;	
	[SerializeField]
	private GameObject MainMenu_UI;
	[SerializeField]
	private GameObject FPP_UI;
	public GameObject FPP_SOR_Button;
	[SerializeField]
	private GameObject Rate_UI;

	public GameObject Reward_UI;
    public GameObject AdventReward_UI;
    public GameObject KittenReward_UI;

    public GameObject AdventUI;
    public GameObject AdventSkipUI;
    public GameObject AdventUnlockPopup;
    public GameObject KittenUI;
	public GameObject ChallengeSelectUI;

    public static UIHandler instance = null;		

	private GameStates currentUIState;
	private int FPPStartTime;

	public static bool ESCConsumed;
	
	void Awake () {
		if(!instance) {
			instance = this;
		}
		else {
			Destroy(this);
		}
		// These panels are switched on in Awake and off again in Start, so components on them run
		// Awake and OnEnable once while the panels stay hidden.
		Reward_UI.SetActive(true);
        AdventReward_UI.SetActive(true);
        KittenReward_UI.SetActive(true);
    }

    void Start() {
		UpdateUI();
		Reward_UI.SetActive(false);
        AdventReward_UI.SetActive(false);
        KittenReward_UI.SetActive(false);

        FPPStartTime = PlayerPrefs.GetInt("FPPTime");
		// Compares seconds since the Unix epoch with the stored FPPTime and hides the button if
		// they differ by more than 172800 seconds (48 hours) or if HasFPP is 1; a missing FPPTime
		// reads as 0, which hides the button.
		if(Mathf.Abs((int) (DateTime.UtcNow - new DateTime(1970,1,1).ToUniversalTime()).TotalSeconds - FPPStartTime) > 48 * 60 * 60 || PlayerPrefs.GetInt("HasFPP") == 1) {
			FPP_SOR_Button.SetActive(false);
		}
		// The popup shows once for each distinct popupID value, because the ID is stored after it
		// is shown.
		if(PlayerPrefs.GetString("popupID") != popupID) {
			AdventUnlockPopup.SetActive(true);
			PlayerPrefs.SetString("popupID", popupID);
		}
	}

	void LateUpdate () {
		// Running in LateUpdate lets Update handlers such as the settings back button claim Escape
		// first; the state switch runs only while no overlay panel is open.
		if(Input.GetKeyDown(KeyCode.Escape) && !ESCConsumed) {
			if(!Rate_UI.activeInHierarchy && !FPP_UI.activeInHierarchy && !AdventUI.activeInHierarchy && !AdventSkipUI.activeInHierarchy && !AdventUnlockPopup.activeInHierarchy && !AdventReward_UI.activeInHierarchy) {
				switch(currentUIState) {
				case GameStates.SOR:
				case GameStates.MAIN_MENU:
					if(!ESCConsumed) {
						UIPopup.DisplayTextOptions("Are you sure you want to quit\nIcy Ropes?", delegate() {
							Application.Quit();
						}, UIPopup.Close, "Yes", "No");
						ESCConsumed = true;
					}
					break;
				case GameStates.CHARSELECT:
					// Only the state changes here; on the next frame, Update sees the mismatch and
					// calls UpdateUI.
					GameController.currentState = GameStates.SOR;
					ESCConsumed = true;
					break;
				case GameStates.PLAYING:
					ESCConsumed = true;
					GameController.instance.Die();
					break;
				case GameStates.EOR:
					if(!ESCConsumed){
						ESCConsumed = true;
						GameController.instance.Die();
					}
					break;
				}
			}
			// This check sits outside the overlay condition, so Escape on the advent reward panel
			// always calls Die.
			if(AdventReward_UI.activeInHierarchy) {
				GameController.instance.Die();
			}
			if(FPP_UI.activeInHierarchy) {
				FPP_UI.SetActive(false);
				ESCConsumed = true;
			}
			else if(Rate_UI.activeInHierarchy) {
				Rate_UI.SetActive(false);
				ESCConsumed = true;
			}
		}
		// Cleared every frame, so a claim on Escape lasts for one frame only.
		ESCConsumed = false;
	}

	void Update () {
		// UpdateUI runs only when the state differs from the one cached on the previous frame.
		if(currentUIState != GameController.currentState) {
			UpdateUI();
		}
		currentUIState = GameController.currentState;
	}

	public void UpdateUI() {
		switch (GameController.currentState) {
		// Only this case switches MainMenu_UI on and plays "Intro"; no other case switches
		// MainMenu_UI off.
		case GameStates.MAIN_MENU:
			Game_UI.SetActive(false);
			SOR_UI.SetActive(false);
			EOR_UI.SetActive(false);
			CharacterSelect_UI.SetActive(false);
			MainMenu_UI.SetActive(true);
			AudioController.Play("Intro");
			break;
		case GameStates.SOR:
			Game_UI.SetActive(false);
			SOR_UI.SetActive(true);
			EOR_UI.SetActive(false);
			CharacterSelect_UI.SetActive(false);
			break;
		case GameStates.EOR:
			Game_UI.SetActive(true);
			SOR_UI.SetActive(false);
			EOR_UI.SetActive(true);
			CharacterSelect_UI.SetActive(false);
			break;
		case GameStates.PLAYING:
			Game_UI.SetActive(true);
			SOR_UI.SetActive(false);
			EOR_UI.SetActive(false);
			CharacterSelect_UI.SetActive(false);
			break;
		case GameStates.CHARSELECT:
			Game_UI.SetActive(false);
			SOR_UI.SetActive(false);
			EOR_UI.SetActive(false);
			CharacterSelect_UI.SetActive(true);
			break;
		}
	}
	
	// the back button in character select screen
	public void leaveCharacterSelect() {
		GameController.currentState = GameStates.SOR;
		UpdateUI();
	}
	
	public void GoToStartOfRound() {
		GameController.currentState = GameStates.SOR;
		UpdateUI();
	}

	public void PopupFPP() {
		FPP_UI.SetActive(true);
	}

	public void RateMePopup() {
		Rate_UI.SetActive(true);
	}

	public void OpenCharacterSelect() {
		// UpdateUI is not called here, so the screen changes on the next Update.
		GameController.currentState = GameStates.CHARSELECT;		
	}
	
	/// <summary>
	/// The old panel is hidden, but the new one is not activated here; it appears on the next
	/// UpdateUI call that activates Game_UI.
	/// </summary>
	public void SetGameUI(GameObject newUI) {
		Game_UI.SetActive(false);
		Game_UI = newUI;
	}
}
