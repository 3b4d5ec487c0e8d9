/*
 * Drives two PlayerObjects joined by a rope. Each LateUpdate it draws the rope line, changes the
 * time scale while both players fall, and pulls the players together with impulses when they are
 * farther apart than ropeLen. It can also drop the rope link until both land. The score property
 * animates the score text and saves high score and checkpoint progress. Skins are read from
 * skinInfo, given player-2 fallbacks in Start, and applied to both players and Rope.instance by
 * SetSkin. The string overloads parse floats so UI fields can tune PlayerObject's static movement
 * settings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using PigeonCoopToolkit.Effects.Trails;

/// <summary>
/// Data for one character skin. The fields ending in 2 apply to player 2; when left blank, Start
/// copies the player-1 value into them.
/// </summary>
[System.Serializable]
public class GameSkin
{
    public GameObject player1Model;
    public GameObject player2Model;
    public Material ropeMat;
    public RuntimeAnimatorController playerAnimatorController;
    [Header("Overrides for player 2 (Leave blank to use the above values)")]
    public RuntimeAnimatorController playerAnimatorController2;
    public float ropeWidth = 0.25f;
    public Vector2 ropeOffset;
    public Vector2 ropeOffset2;
	public float Cost = 1;
	public Vector2 UVScrollRate = Vector2.zero;
	public PLAYSIDEBUTTONS myButton = PLAYSIDEBUTTONS.NONE;
	public SmoothTrail playerTrail;
	public SmoothTrail playerTrail2;
    public string name = "Character";

    public RarityLevel rarity;

	public challengeTypes challengeType;

    public bool ropeNeedsFlip = false;

    public bool isFree = false;

    [Header("Sound Effects")]
    public string death = "VO_Death";
    public string jump = "Jump";
    public string exert = "VO_Exert";
    public string land = "Land";
    public string impact = "Impact";
    public string pain = "VO_Pain";

    public string death2 = string.Empty;
    public string jump2 = string.Empty;
    public string exert2 = string.Empty;
    public string land2 = string.Empty;
    public string impact2 = string.Empty;
    public string pain2 = string.Empty;
}
public class PlayerController : MonoBehaviour {
	/// <summary>
	/// Set in Awake only when empty, so the first controller to wake keeps the slot.
	/// </summary>
	public static PlayerController instance;
	public static bool CanJump = true;
	/// <summary>
	/// Replaced in Start by FindObjectsOfType. Start and LateUpdate use indices 0 and 1, so two
	/// PlayerObjects must exist.
	/// </summary>
	public PlayerObject[] Players = new PlayerObject[2];
	

	private int playerTurn;

	private float maxVelocityTime;
	private float velocityPerFrame;

	/// <summary>
	/// Rope slack length. Beyond it, ropeTolerance scales both pull strength and rope colour: a
	/// distance of 25 with the defaults gives (25-20)/10 = 0.5.
	/// </summary>
	public float ropeLen = 20;
	public float ropeTolerance = 10;
	Rigidbody2D [] playerRigidBodys = new Rigidbody2D[2];
	/// <summary>
	/// Positions saved on the last taut frame, used to detect players that have not moved while the
	/// rope pulls.
	/// </summary>
	Vector3 [] playerPositions = new Vector3[2];

    /// <summary>
    /// While false, rope forces stop until both players are grounded again.
    /// </summary>
    bool connected = true;
	LineRenderer lineRend;

	public UnityEngine.UI.Text[] textObject;
    public GameObject scorePopupPrefab;


    Vector3 defaultScoreFontSize;
    public GameObject playerModel;
    public RuntimeAnimatorController animatorControllerPref;
    int lastJump;

    int m_score = 0;
    public int score {
        get { return m_score; }
        // Starts the text animation from the old value before storing the new one. The checkpoint
        // is the thousands count and only rises: a score of 2500 stores 2 if the saved value is
        // lower.
        set {
            if (textObject != null) {
                StartCoroutine(UpdateScoreText(m_score, value, 0.5f));
            }
            m_score = value;
            if (m_score > PlayerPrefs.GetInt("HighScore")) {
                PlayerPrefs.SetInt("HighScore", m_score);

                highScoreBeaten = true;
            }
            if (Mathf.FloorToInt(m_score / 1000f) > PlayerPrefs.GetInt("CheckPoint")) {
                PlayerPrefs.SetInt("CheckPoint", Mathf.FloorToInt(m_score / 1000f));
            }
            PlayerPrefs.Save();
        }
    }

    //Skin Data/Shop Info
    public GameSkin[] skinInfo;
    /// <summary>
    /// Static, so it survives scene reloads. Start treats 0 as unset and loads "LastCharacter".
    /// </summary>
    public static int currentSkin;

	/// <summary>
	/// Indices into skinInfo of skins still locked, grouped by rarity. They are filled once at the
	/// end of Start.
	/// </summary>
	[System.NonSerialized]
	public List<int> commons = new List<int>();
	[System.NonSerialized]
	public List<int> uncommons = new List<int>();
	[System.NonSerialized]
	public List<int> rares = new List<int>();
	[System.NonSerialized]
	public List<int> epics = new List<int>();


    bool highScoreBeaten = false;

    /// <summary>
    /// Both timers are advanced by Time.fixedDeltaTime in LateUpdate and cleared whenever the rope
    /// is slack or reconnects.
    /// </summary>
    float timeStayingStill;
    float stretchTime;
    [HideInInspector]
    public bool pullFrame;
    void Awake()
    {
		if (instance == null)	instance = this;
    }

    public int coinsCollectedThisRound;

	// Use this for initialization
	void Start () {
		lineRend = GetComponent<LineRenderer>();
        // Resets time settings, since LateUpdate can leave timeScale above 1.
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
		lineRend.SetWidth(0.25f, 0.25f);
        Players = FindObjectsOfType<PlayerObject>();
        playerRigidBodys[0] = Players[0].GetComponent<Rigidbody2D>();
        playerRigidBodys[1] = Players[1].GetComponent<Rigidbody2D>();
        // Saved before any score animation so UpdateScoreText can shrink the text back to this
        // scale.
        defaultScoreFontSize = textObject[0].rectTransform.localScale;

        if(currentSkin == 0) {
            currentSkin = PlayerPrefs.GetInt("LastCharacter");
        }

        // Fills each empty player-2 sound, animator, trail and rope offset from its player-1
        // value. A ropeOffset2 of exactly zero counts as empty.
        for(int i = 0; i < skinInfo.Length; i++) {
			if (string.IsNullOrEmpty (skinInfo [i].death2)) {
				skinInfo [i].death2 = skinInfo [i].death;
			}
			if (string.IsNullOrEmpty (skinInfo [i].exert2)) {
				skinInfo [i].exert2 = skinInfo [i].exert;
			}
			if (string.IsNullOrEmpty (skinInfo [i].impact2)) {
				skinInfo [i].impact2 = skinInfo [i].impact;
			}
			if (string.IsNullOrEmpty (skinInfo [i].jump2)) {
				skinInfo [i].jump2 = skinInfo [i].jump;
			}
			if (string.IsNullOrEmpty (skinInfo [i].land2)) {
				skinInfo [i].land2 = skinInfo [i].land;
			}
			if (string.IsNullOrEmpty (skinInfo [i].pain2)) {
				skinInfo [i].pain2 = skinInfo [i].pain;
			}

			if (skinInfo [i].playerAnimatorController2 == null)	skinInfo [i].playerAnimatorController2 = skinInfo [i].playerAnimatorController;

			if (skinInfo [i].playerTrail2 == null) {
				if (skinInfo [i].playerTrail != null) {
					skinInfo [i].playerTrail2 = skinInfo [i].playerTrail;
				} else {
					// With no trail on either slot, playerTrail2 stays null and only an error is
					// logged.
					Debug.LogError ("ERROR: No playerTrail set for " + skinInfo [i].name + " character!");
				}
			}

			if (skinInfo [i].ropeOffset2 == Vector2.zero) {
				skinInfo [i].ropeOffset2 = skinInfo [i].ropeOffset;
			}
            // Free skins are unlocked here, before the rarity lists are built, so they are left
            // out of those lists.
            if (skinInfo[i].isFree) {
                SkinManager.UnlockChar(skinInfo[i].name);
            }
        }
        // Applied after the fallbacks are filled, so both players get complete skin data.
        SetSkin(currentSkin);

        coinsCollectedThisRound = 0;

		for(int i = 0; i < skinInfo.Length; ++i) {
			if(SkinManager.unlockedCharacters.Contains(skinInfo[ i ].name) == true)	continue;

			switch(skinInfo[ i ].rarity) {
				case RarityLevel.COMMON:	commons.Add(i);		break;
				case RarityLevel.UNCOMMON:	uncommons.Add(i);	break;
				case RarityLevel.RARE:		rares.Add(i);		break;
				case RarityLevel.EPIC:		epics.Add(i);		break;
			}
		}
    }
    void Update()
    {
        if (GameController.PAUSE) {
            return;
        }

		// Grey while slack. Once stretched, Color.Lerp clamps its factor to 0..1, so the colour
		// reaches full red at ropeLen + ropeTolerance (30 by default).
		if(Vector3.Distance(Players[0].transform.position,Players[1].transform.position) < ropeLen)
		{
			lineRend.material.color = Color.grey;
			
		}
		else
			lineRend.material.color = Color.Lerp( 	  Color.green, Color.red,((Vector3.Distance(Players[0].transform.position,Players[1].transform.position) - ropeLen)/ ropeTolerance));


		//Temp Skin buttons.
		if(Input.GetKeyDown (KeyCode.RightArrow) == true)	NextSkin ();
		if(Input.GetKeyDown (KeyCode.LeftArrow) == true)	PreviousSkin ();
		// U unlocks every skin by name and saves purchases.
		if (Input.GetKeyDown (KeyCode.U) == true) {
			for(int i = 0; i < skinInfo.Length; ++i) {
				SkinManager.UnlockChar(skinInfo[ i ].name);
			}
			SkinManager.SavePurchases ();
		}
    }

    /// <summary>
    /// For timeToLerp seconds it plays a tick each frame, counts the displayed number toward
    /// newScore and grows the text by 0.5 scale per second. It then shrinks back to the default
    /// over 20% of that time: with 0.5 it grows by about 0.25 and shrinks in 0.1 s.
    /// </summary>
    IEnumerator UpdateScoreText(float oldScore, float newScore, float timeToLerp) {
        float timer = 0;
        while (timer < timeToLerp) {
            AudioController.Play("Score_Tick");
            timer += Time.deltaTime;
            for (int i = 0; i < textObject.Length; i++) {
                // The "000" format rounds the float and pads it to at least three digits, so 7
                // shows as "007".
                textObject[i].text = Mathf.Lerp(oldScore, newScore, timer / timeToLerp).ToString("000");
                RectTransform t = textObject[i].rectTransform;
                t.localScale += Vector3.one * Time.deltaTime * 0.5f;
            }
            yield return null;
        }
        timer = 0;
        Vector3 size = textObject[0].rectTransform.localScale;
        while (timer < timeToLerp * 0.2f) {
            timer += Time.deltaTime;
            for (int i = 0; i < textObject.Length; i++) {
                textObject[i].rectTransform.localScale = Vector3.Lerp(size, defaultScoreFontSize, timer / (timeToLerp * 0.2f));
            }
            yield return null;
        }
        AudioController.Play("Score_End");
    }
	void LateUpdate () {
        // Rope endpoints sit 0.5 units above each player's origin.
        lineRend.SetVertexCount(2);
		lineRend.SetPosition(0, Players[0].transform.position + Vector3.up * 0.5f);
		lineRend.SetPosition(1, Players[1].transform.position + Vector3.up * 0.5f);

        // While both players are below their previous platform heights, time speeds up by 3 per
        // second up to 1.5. Otherwise any scale above 1 eases back to exactly 1.
        if (Players[0].transform.position.y < Players[0].prevPlatformY &&
            Players[1].transform.position.y < Players[1].prevPlatformY) {
            Time.timeScale = Mathf.Min(1.5f,Time.timeScale + 3 * Time.deltaTime);
        } else {
            
            if (Time.timeScale > 1)
                Time.timeScale = Mathf.Max(1,Time.timeScale - 3 * Time.deltaTime);
        }

        if (Players[0].hasJumped && lastJump != 0) {
            lastJump = 0;
        } else if (Players[1].hasJumped && lastJump != 1) {
            lastJump = 1;
        }

        // A dropped link reconnects only when both players are grounded; until then the rest of
        // the rope logic is skipped.
        if (!connected) {
            if(Players[0].isGrounded && Players[1].isGrounded) {
                stretchTime = 0;
                timeStayingStill = 0;
                connected = true;
            }else {
                return;
            }
        }



        float dist = Vector3.Distance (Players [0].transform.position, Players [1].transform.position);
		if (dist >= ropeLen) {
            Vector2 direction = (Players[0].transform.position - Players[1].transform.position).normalized;
            // The impulse grows with overstretch times half the body mass: at distance 25 it is
            // 0.5 × 0.5 × mass toward the other player. Speed is then capped at 2 × ropeLen (40 by
            // default).
            playerRigidBodys[0].AddForce(-direction * (((dist - ropeLen) / ropeTolerance)) * playerRigidBodys[0].mass * 0.5f, ForceMode2D.Impulse); //Add Force with the distance
            playerRigidBodys[0].velocity = Vector2.ClampMagnitude(playerRigidBodys[0].velocity, ropeLen * 2);

            // If the player has not moved since the last taut frame and is grounded, the rope was
            // already taut, and the partner has fallen below its platform while airborne and not
            // jumping, the player is dragged horizontally toward the partner. Speed is 30 ×
            // current speed × |direction.x|, with a minimum of 20.
            if (playerPositions[0] == Players[0].transform.position && Players[0].grounded && pullFrame) {
				if (Players[1].transform.position.y < Players[1].prevPlatformY && !Players[1].grounded && !Players[1].isJumping) {
                    Vector2 newForce = playerRigidBodys[0].velocity.magnitude * new Vector2(-direction.x * 30,0);
                    newForce.x = Mathf.Max(20, Mathf.Abs(newForce.x));
                    if(-direction.x < 0) {
                        newForce.x *= -1;
                    }

                    playerRigidBodys[0].velocity = newForce;
                }
            }

            playerRigidBodys[1].AddForce(direction * (((dist - ropeLen) / ropeTolerance)) * playerRigidBodys[1].mass * 0.5f, ForceMode2D.Impulse); //Add Force with the distance  
			playerRigidBodys [1].velocity = Vector2.ClampMagnitude (playerRigidBodys[1].velocity, ropeLen * 2);

            if (playerPositions[1] == Players[1].transform.position && Players[1].grounded && pullFrame) {
                if (Players[0].transform.position.y < Players[0].prevPlatformY && !Players[0].grounded && !Players[0].isJumping) {

                    Vector2 newForce = playerRigidBodys[1].velocity.magnitude * new Vector2(-direction.x * 30, 0);
                    newForce.x = Mathf.Max(20, Mathf.Abs(newForce.x));

                    // direction points from player 1 to player 0, so the sign here sends player 1
                    // toward player 0, mirroring the check above.
                    if (direction.x < 0) {
                        newForce.x *= -1;
                    }
                    playerRigidBodys[1].velocity = newForce;
                }
            }

            // After more than 1.5 s of both players stuck while taut, their velocities are
            // reversed and doubled, and the link drops.
            if (playerPositions[0] == Players[0].transform.position && playerPositions[1] == Players[1].transform.position) {
                timeStayingStill += Time.fixedDeltaTime;
                if (timeStayingStill > 1.5f) {
                    playerRigidBodys[0].velocity = -playerRigidBodys[0].velocity * 2;
                    playerRigidBodys[1].velocity = -playerRigidBodys[1].velocity * 2;
                    connected = false;
                }
            }
            // Stretching past four times ropeLen (80 by default) drops the link at once.
            if(dist > ropeLen * 4) {
                connected = false;
            }
            pullFrame = true;
            playerPositions[0] = Players[0].transform.position;
            playerPositions[1] = Players[1].transform.position;

            // Checked before the increment, so the link drops on the first taut frame after more
            // than 3 s of continuous stretch.
            if(stretchTime > 3) {
                connected = false;
            }

            stretchTime += Time.fixedDeltaTime;
        }else {
            pullFrame = false;
            timeStayingStill = 0;
            stretchTime = 0;
        }

    }

	/// <summary>
	/// Resets both players. The score goes to the platform's Social leaderboard only outside
	/// challenge mode and only if this run beat the saved high score. The flag is cleared either
	/// way.
	/// </summary>
	public void ResetPlayers()
	{
			Players [0].Reset ();
			Players [1].Reset ();

        if (ChallengeModePrefab.inst == null) {
            if (highScoreBeaten) {
                string key = "LEADERBOARD_ID_PLACEHOLDER";
                Social.ReportScore(m_score, key, (bool didSucceed) => {
                    if (didSucceed) {
                        Debug.Log("Submitted new High Score");
                    } else {
                        Debug.Log("Failed to Submit high Score");
                    }
                });
            }
        }

        highScoreBeaten = false;
	}
	/// <summary>
	/// Stops the current player, moves the turn to the next index (wrapping to 0) and stops that
	/// player too.
	/// </summary>
	public void ResetCanJump()
	{
		
		CanJump = true;//Next players Turn
		Players [playerTurn].Stop ();
		playerTurn++;
		if (playerTurn > Players.Length-1)
			playerTurn = 0;
		Players [playerTurn].Stop ();
	}
	    //////Skin Methods

    public void NextSkin()
    {
        // Wraps from the last skin back to 0; PreviousSkin wraps from 0 to the last skin.
        currentSkin++;
        if (currentSkin == skinInfo.Length)
        {
            currentSkin = 0;
        }
        SetSkin(currentSkin);
    }

    public void PreviousSkin()
    {
        currentSkin--;
        if (currentSkin == -1)
        {
            currentSkin = skinInfo.Length - 1;
        }
        SetSkin(currentSkin);
    }
    public GameSkin GetCurrentSkinInfo()
    {
        return skinInfo[currentSkin];
    }
    /// <summary>
    /// Saves the choice, has both players swap their models, then copies the rope material,
    /// offsets, width, UV scroll and flip flag into Rope.instance.
    /// </summary>
    public void SetSkin(int skinID)
    {
        currentSkin = skinID;
        PlayerPrefs.SetInt("LastCharacter", currentSkin);
        PlayerPrefs.Save();

        Players[0].SwapSkin();
        Players[1].SwapSkin();
              
        Rope.instance.SetRopeMat(skinInfo[currentSkin].ropeMat);
        Rope.instance.ropeOffset = skinInfo[currentSkin].ropeOffset;
        Rope.instance.ropeOffset2 = skinInfo[currentSkin].ropeOffset2;

        Rope.instance.lineWidth = skinInfo[currentSkin].ropeWidth;

		Rope.instance.UVScrollRate = skinInfo [currentSkin].UVScrollRate;
        Rope.instance.needsFlip = skinInfo[currentSkin].ropeNeedsFlip;
    }

    public GameSkin GetSkinByName(string name) {
        for(int i = 0; i < skinInfo.Length; i++) {
            // Commas and spaces are removed from each skin name before the exact, case-sensitive
            // match, so "Ice Cube" matches "IceCube". Returns null when nothing matches.
            string trimmedName = skinInfo[i].name.Replace(",", string.Empty).Replace(" ", string.Empty);
            if (trimmedName.Equals(name)) {
                return skinInfo[i];
            }
        }
        return null;
    }

	/// <summary>
	/// Matches the stored name exactly, without removing any characters.
	/// </summary>
	public GameSkin GetSkinBySkinName(string name) {
		for(int i = 0; i < skinInfo.Length; i++) {
			if (skinInfo [i].name.Equals (name)) {
				return skinInfo [i];
			}
		}
		return null;
	}

	/// <summary>
	/// Saves the value in PlayerObject's static field and applies it to both rigidbodies right
	/// away.
	/// </summary>
	public void SetGravityMod(float gravityMod)
	{
		PlayerObject.gravityModifier = gravityMod;	
		Players[0].GetComponent<Rigidbody2D>().gravityScale = gravityMod;
		Players[1].GetComponent<Rigidbody2D>().gravityScale = gravityMod;
	}
	/// <summary>
	/// Like the other string overloads, it uses float.Parse with the current culture, which throws
	/// FormatException on text it cannot parse.
	/// </summary>
	public void SetGravityMod(string gravityMod)
	{
		SetGravityMod (float.Parse (gravityMod));
	}
	public void SetDirectionX(float x)
	{
		PlayerObject.forceDirection.x = x;
	}
	public void SetDirectionX(string x)
	{
		SetDirectionX (float.Parse (x));
	}
	
	public void SetDirectionY(float y)
	{
		PlayerObject.forceDirection.y = y;
	}
	public void SetDirectionY(string y)
	{
		SetDirectionY (float.Parse (y));
	}

	public void SetImpulseDirectionX(float x)
	{
		PlayerObject.impulseDirection.x = x;
	}
	public void SetImpulseDirectionX(string x)
	{
		SetImpulseDirectionX (float.Parse (x));
	}
	
	public void SetImpulseDirectionY(float y)
	{
		PlayerObject.impulseDirection.y = y;
	}
	public void SetImpulseDirectionY(string y)
	{
		SetImpulseDirectionY (float.Parse (y));
	}
	public void SetImpulseAmount(float amount)
	{
		PlayerObject.impulseForce = amount;
	}
	public void SetImpulseAmount(string amount)
	{
		SetImpulseAmount(float.Parse (amount));
	}
	public void SetPerFrameVelocity(float vel)
	{
		PlayerObject.velocityPerFrame = vel;
	}
	public void SetPerFrameVelocity(string vel)
	{
		SetPerFrameVelocity(float.Parse(vel));
	}
	public void SetTouchHoldTime(float holdTime)
	{
	}
	public void SetTouchHoldTime(string holdTime)
	{
		SetTouchHoldTime(float.Parse (holdTime));
	}
	public void SetPullDistance(float distance)
	{
		PlayerObject.pullDistance = distance;
	}
	public void SetPullDistance(string distance)
	{
		SetPullDistance(float.Parse(distance));
	}
	/// <summary>
	/// Scales above 1 are pulled back toward 1 by LateUpdate unless both players are falling.
	/// </summary>
	public void SetTimeScale(float scale)
	{
		Time.timeScale = scale;
	}
    /// <summary>
    /// Clears every PlayerPrefs key, including high score, checkpoint, the jackpot timer and the
    /// last character.
    /// </summary>
    public void DeletePrefs()
    {
        PlayerPrefs.DeleteAll();
    }
}
