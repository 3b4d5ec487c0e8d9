/*
 * Runs one challenge level. Awake registers the shared instance, halts the ground spawner, numbers
 * the child platforms left to right and switches the UI to challenge scoring. The level completes
 * when both players stand on the last platform or Win is called. GiveReward then either unlocks
 * the level's character and advances the saved level counter, or, when this level is not the one
 * currently unlocked, ends the run. On the next active-scene change OnReload replaces the object
 * with a fresh copy of myPrefab kept across loads, and reopens the challenge menu when flags ask
 * for it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChallengeModePrefab : MonoBehaviour
{

  [SerializeField, Header("Character Unlock")] [Tooltip("Pass character name strings to be unlocked!")]
  private string characterUnlock = "Christmas Elves";

  [Tooltip("Only neccessary so that I can unlock the next level appropriately")] public int levelID;

  [SerializeField]
  private challengeTypes challengeType = challengeTypes.christmas;

  private int characterUnlockID;

  private int platformCount;

  private PlayerObject[] players;
  private bool complete;

  [HideInInspector]
  public GameObject myPrefab;

  [HideInInspector]
  public static bool quitting = false;

  public static ChallengeModePrefab inst = null;

  private void OnReload(Scene a, Scene b)
  {
    // Unsubscribes first so each instance reacts to one scene change only.
    SceneManager.activeSceneChanged -= OnReload;
    // The copy is made only while this is still the registered instance and the scene change did
    // not follow GiveReward's no-reward path.
    if (inst != null && inst == this && !quitting)
    {
      inst = null;
      var newInstance = Instantiate(myPrefab);
      newInstance.GetComponent<ChallengeModePrefab>().myPrefab = myPrefab;
      // TrimEnd removes trailing characters found in "(Clone)", cutting the copy's name back
      // toward that of the prefab.
      newInstance.name = newInstance.name.TrimEnd("(Clone)".ToCharArray());
      DontDestroyOnLoad(newInstance);
      Destroy(this.gameObject);
    }

    quitting = false;
    if (EnterChallengeLevel.ShouldPlayUnlockAnim[challengeType] || EnterChallengeLevel.ShouldShowOnReload)
      switch (challengeType)
      {
        case challengeTypes.christmas:
          UIHandler.instance.AdventUI.SetActive(true);
          EnterChallengeLevel.ShouldShowOnReload = false;
          break;
        case challengeTypes.kitten:
          UIHandler.instance.KittenUI.SetActive(true);
          EnterChallengeLevel.ShouldShowOnReload = false;
          break;
      }
  }

  private void Awake()
  {

    if (inst == null)
      inst = this;

		if(GroundSpawner.instance != null)
    GroundSpawner.instance.enabled = false;

    var grounds = GetComponentsInChildren<GroundScorer>();
    // Sorting by x makes groundID 0 the leftmost platform and platformCount - 1 the rightmost,
    // which Update checks for completion.
    System.Array.Sort(grounds, (x, y) => {return x.transform.position.x.CompareTo(y.transform.position.x);});

    platformCount = grounds.Length;

    for (int i = 0; i < platformCount; i++)
    {
      grounds[i].groundID = i;
    }

    int skinCount = PlayerController.instance.skinInfo.Length;
    for (int i = 0; i < skinCount; i++)
    {
      // If no skin name matches characterUnlock, characterUnlockID keeps its default of 0.
      if (PlayerController.instance.skinInfo[i].name.Equals(characterUnlock))
      {
        characterUnlockID = i;
        break;
      }
    }
    UIHandler.instance.SetGameUI(UIChallengeScoreUpdater.inst.gameObject);
    GameController.currentState = GameStates.PLAYING;

    UIHandler.instance.UpdateUI();
    UIChallengeScoreUpdater.inst.SetTotalPlatforms(platformCount);
    UIChallengeScoreUpdater.inst.UpdateText(0);

    players = FindObjectsOfType<PlayerObject>();

    SceneManager.activeSceneChanged += OnReload;
  }

  private void Start()
  {
  }

  // Update is called once per frame
  private void Update()
  {
    // Both players must have reached the last platform; complete stops the reward from being given
    // again before Destroy takes effect at the end of the frame.
    if (players[0].myLastBlock == platformCount - 1 && players[1].myLastBlock == platformCount - 1 && !complete)
    {
      GiveReward();
      complete = true;
			// Children are detached first so the platforms stay in the scene when this object is
			// destroyed.
			transform.DetachChildren ();
			Destroy (this.gameObject);
    }
  }
  public void Win(){
    if (!complete)
    {
      GiveReward();
      complete = true;
      transform.DetachChildren();
      Destroy(this.gameObject);
    }
  }

  public void GiveReward()
  {
		// Capitalises the enum name to build the pref key, e.g. christmas becomes
		// ChristmasChallenge; an unset key reads as level 1.
		string levelPrefKey = char.ToUpper(challengeType.ToString()[0]) + challengeType.ToString().Substring(1) + "Challenge";
    if (PlayerPrefs.GetInt(levelPrefKey, 1) == levelID)
    {
      var gameSkin = PlayerController.instance.skinInfo[characterUnlockID];
      AdventRewardMeshSpawner.instances[challengeType].SetObjectsToSpawn(gameSkin.player1Model, gameSkin.player2Model, gameSkin.name);
      string key = gameSkin.name;
      SkinManager.UnlockChar(key);
      switch (challengeType)
      {
        case challengeTypes.christmas:
          UIHandler.instance.AdventReward_UI.SetActive(true);
          break;
        case challengeTypes.kitten:
          UIHandler.instance.KittenReward_UI.SetActive(true);
          break;
      }

			AdventRewardMeshSpawner.instances [challengeType].SetupEquipNowButton (characterUnlockID);

      SkinManager.SavePurchases();
      EnterChallengeLevel.ShouldShowOnReload = true;
      if (PlayerPrefs.GetInt(levelPrefKey, 1) == levelID)
      {
        PlayerPrefs.SetInt(levelPrefKey, levelID + 1);
        EnterChallengeLevel.ShouldPlayUnlockAnim[challengeType] = true;
      }
    }
    else
    {
      // Replaying a level other than the stored one gives no reward: quitting stops OnReload from
      // respawning this prefab, and the player dies instead.
      EnterChallengeLevel.ShouldShowOnReload = true;
      quitting = true;
      GameController.instance.Die();
    }
  }

  public int GetPlatformCount()
  {
    return platformCount;
  }
}
