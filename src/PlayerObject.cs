/*
 * Drives one of two linked characters that take turns leaping between platforms. Update turns
 * touch, mouse and space input into three flags, finds ground with a box cast, and starts a jump
 * when it is this character's turn. Jump then moves the body kinematically along an animation
 * curve each frame. Stop only raises a flag; FixedUpdate consumes that flag to hand the body back
 * to physics and pass the turn to otherPlayerObject. The collision callbacks separate flat
 * landings from wall hits, award progress through GroundScorer, show emojis, and start the
 * slow-motion coroutines. Static fields are shared by both characters: tuning values,
 * lastBlockLanded, the hit-effect pool and the streak counters.
 */
using UnityEngine;
using System.Collections;
using PigeonCoopToolkit.Effects.Trails;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class PlayerObject : MonoBehaviour
{
    public static int score = 0;
    public static float firstHoldTime;
    public static Vector2 firstVelocityAmount;
    public static float secondHoldTime;
    public static Vector2 secondVelocityAmount;
    public static float finalHoldTime;
    public static Vector2 finalVelocityAmount;
    public static Vector2 impulse;
    public static float JumpTime;
    public static float impulseForce;
    public static float velocityPerFrame;
    public static float pullDistance;
    public static Vector2 forceDirection;
    public static Vector2 impulseDirection;
    public static float gravityModifier;
    public static float playerMass;
    /// <summary>
    /// Limit on how far the floor contact centre may sit from the pivot, as a fraction of the
    /// collider's half width, before rotation is unfrozen and the character topples.
    /// </summary>
    public static float fallDistancePercentage = 0.5f;
    /// <summary>
    /// Smaller fraction of the half width; an offset above it but under fallDistancePercentage
    /// shows the Worried emoji.
    /// </summary>
    public static float animDistancePercentage = 0.25f;
    public static AnimationCurve xCurve;
    public static AnimationCurve yCurve;

    public static RecycleStack textPopups = new RecycleStack();
    /// <summary>
    /// Pool of landing-effect objects shared by both characters. Wall hits reuse these objects, and
    /// RecycleHitPFX returns each one after a delay.
    /// </summary>
    private static RecycleStack wallHitPFX = new RecycleStack();

    /// <summary>
    /// Highest block index reached, shared by both characters. Start sets it from the checkpoint,
    /// Reset sets it to -1, and landings on a GroundScorer advance it.
    /// </summary>
    public static int lastBlockLanded = -1;

    public bool grounded;
    [HideInInspector]
    public Vector3 currentVelocity;
    private Rigidbody2D m_rigidBody;
    /// <summary>
    /// Progress through the current jump curve. A value of 0 makes the next Jump call start a fresh
    /// jump, and JumpTime ends the jump.
    /// </summary>
    private float timer;
    public bool myTurn;
    /// <summary>
    /// Below this height reloadDelay counts down toward end of round.
    /// </summary>
    public float deathHeight;
    public PlayerObject otherPlayerObject;
    public bool hasJumped;
    public ParticleSystem turnPFX;
    /// <summary>
    /// Builds up in OnCollisionStay2D while no contact faces upward; past 0.75 the rope breaks.
    /// </summary>
    private float collisionTimer;
    public AnimationCurve currentJumpCurve;
    public ParticleSystem landingPFX;
    public Animator m_anim;
    private bool isDead;
    bool fixedUpdateJump;
    bool deathSequence;
    CameraScript m_cam;
    /// <summary>
    /// Set on this character when its partner releases input; OnCollisionEnter2D then lets a held
    /// press start a jump on landing.
    /// </summary>
    bool hasReleasedTouch;
    public Animator worldSpaceUIAnimator;
    public static float releaseDropSpeed;
    public static float releaseXVelocityMaintain;
    bool landedCenter;
    /// <summary>
    /// One unit below the last scored landing; dropping under it starts the death sequence.
    /// </summary>
    public float prevPlatformY;
    public int playerID = 1;
    bool leapFrog;
    public int myLastBlock = -1;
    /// <summary>
    /// Static, so both characters share these streak counters.
    /// </summary>
    static int consecutiveLeapFrogs = 0;
    static int doubleTapJumps = 0;
    public bool isGrounded { get { return grounded; } }

    Collider2D m_collider;

    private bool inputDown;
    private bool inputUp;
    private bool inputPersist;

    public GameObject worldSpacePopupUIContainer;
    static GameObject worldSpacePopupContainerInstance;
    public GameObject characterArt;

    Vector3 lastPos = Vector3.zero;

    float collisionFreeTime;

    GameObject trailObject;

    /// <summary>
    /// Seconds the character must spend below deathHeight before end of round is declared.
    /// </summary>
    static float reloadDelay = 0.5f;

    public bool isJumping = false;
    bool shouldCry = false;

    public EmojiHandler myEmojiHandler;

    /// <summary>
    /// Static, so one Reset halts Update on both characters.
    /// </summary>
    static bool resetting;

    /// <summary>
    /// wallHits is compared for equality with these values, so each emoji shows once per count.
    /// </summary>
    [SerializeField] int bandaidThreshold;
    [SerializeField] int skullThreshold;

    /// <summary>
    /// Set by Stop and cleared in FixedUpdate, which moves the physics handoff into the physics
    /// step.
    /// </summary>
    bool shouldStop;
    int wallHits;

    void Awake()
    {
        // Cached here so Start and the callbacks can use the body without looking it up again.
        m_rigidBody = GetComponent<Rigidbody2D>();
        // Kept so SwapSkin can find and replace the trail.
        trailObject = GetComponentInChildren<SmoothTrail>().gameObject;
    }

    // Use this for initialization
    void Start()
    {
        // Applies the shared static tuning to this body.
        m_rigidBody.gravityScale = gravityModifier;
        m_rigidBody.mass = playerMass;
        m_anim = characterArt.GetComponent<Animator>();

        // The Animator may sit on the art root or on one of its children.
        if (m_anim == null)
            m_anim = characterArt.GetComponentInChildren<Animator>();

        m_cam = Camera.main.GetComponent<CameraScript>();
        m_collider = GetComponent<Collider2D>();

        GameObject[] prewarmed = new GameObject[10];

        // Only the instance that starts with the turn clears the shared pool; the other instance
        // just adds to it.
        if (myTurn)
        {
            wallHitPFX.Clear();
        }

        // Retrieving ten objects and then recycling them fills the pool with at least ten
        // instances before play begins.
        for (int i = 0; i < 10; i++)
        {
            prewarmed[i] = wallHitPFX.RetrieveOrCreate(landingPFX.gameObject);
        }

        for (int i = 0; i < 10; i++)
        {
            wallHitPFX.Recycle(prewarmed[i]);
        }

        if (GameController.CheckpointSystem)
        {
            // The checkpoint index is scaled to a block index, and score is 100 per block:
            // checkpoint 3 gives block 30 and a score of 3000.
            lastBlockLanded = PlayerPrefs.GetInt("CheckPoint") * 10;
            PlayerController.instance.score = lastBlockLanded * 100;
        }
        else
            lastBlockLanded = 0;

        resetting = false;
        reloadDelay = 0.5f;
        // Raises the camera's lower cap to the character's height minus 0.75 of the ortho size
        // times 720/405. With size 5 and y 2 this gives 2 - 6.67 = -4.67, and Max keeps the cap
        // from ever dropping.
        m_cam.yCap = Mathf.Max(m_cam.yCap, transform.position.y - m_cam.GetComponent<Camera>().orthographicSize * 0.75f * (720f / 405f));
        myEmojiHandler = GetComponentInChildren<EmojiHandler>();
        consecutiveLeapFrogs = 0;
        doubleTapJumps = 0;
    }

    public void Reset()
    {  
        // Best distance is saved from lastBlockLanded before that value is cleared below, so these
        // steps must run first.
        if ((lastBlockLanded * 100) > PlayerPrefs.GetInt("Distance"))
            PlayerPrefs.SetInt("Distance", lastBlockLanded * 100);

        PlayerPrefs.SetFloat("PullDistance", pullDistance);
        PlayerPrefs.Save();

        if (playerID == 1)
            AudioController.Play(PlayerController.instance.GetCurrentSkinInfo().death);
        else
            AudioController.Play(PlayerController.instance.GetCurrentSkinInfo().death2);
        
        lastBlockLanded = -1;
        reloadDelay = 0.5f;
        // Switches the state and refreshes the UI. Setting resetting stops Update on both
        // characters.
        GameController.currentState = GameStates.SOR; UIHandler.instance.UpdateUI();
        resetting = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Pause or reset freezes all per-frame logic, including the input flags.
        if (GameController.PAUSE || resetting)
            return;

        // Because of operator precedence, the flags refresh only when input is not consumed and
        // touch 0 is active and not over UI, or when touch 0 has just ended or been cancelled.
        if(!GameController.InputConsumed && 
            (Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary) && !EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) ||
            (Input.touchCount>0 && (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled) ))
        {
            // Computed before inputDown and inputPersist are overwritten, so it reads last frame's
            // values. It is also true when no mouse button is active this frame but last frame was
            // pressed or held.
            inputUp = Input.GetKeyUp(KeyCode.Space) || Input.GetMouseButtonUp(0) ||
                !(Input.GetMouseButtonUp(0) || Input.GetMouseButton(0) || Input.GetMouseButtonDown(0) || (inputPersist || inputDown) == false) || ((Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)) || (Input.touchCount == 0 && Application.isMobilePlatform && inputPersist));

            inputDown = Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began);
            inputPersist = Input.GetKey(KeyCode.Space) || Input.GetMouseButton(0) || (Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary));
        }

        // Runs once per fall. Camera focus and slow motion are skipped while a challenge mode
        // instance exists.
        if(transform.position.y < prevPlatformY && !deathSequence)
        {
           if(ChallengeModePrefab.inst == null)
            {
                m_cam.DeathCameraTarget(transform);
                StartCoroutine("SlowDownTime");
            }

            deathSequence = true;

            if (!hasJumped && !otherPlayerObject.grounded)
                shouldCry = true;
        }

        // The countdown runs only while the character is below deathHeight.
        if (transform.position.y < deathHeight && !resetting)
        {          
            reloadDelay -= Time.deltaTime;
        }

        // After the delay, end of round is declared on every frame, and a new press then calls Die
        // and stops all further logic.
        if (reloadDelay < 0 && !resetting)
        {
            EveryPlayHandler.StopRecording();
            GameController.currentState = GameStates.EOR; UIHandler.instance.UpdateUI();
            if (inputDown)
            {
                GameController.instance.Die();
                isDead = true;
            }
        }

        if (isDead)
            return;

        // The box is 95% of the collider's width and 0.25 tall. It starts 0.5 above the pivot and
        // sweeps 1.5 down on the Ground layer, so it reaches about 1 unit below the feet.
        RaycastHit2D feetHit = Physics2D.BoxCast(transform.position + Vector3.up * 0.5f, new Vector2(m_collider.bounds.size.x * 0.95f, 0.25f), 0, -Vector3.up, 1.5f, 1 << LayerMask.NameToLayer("Ground"));
        Debug.DrawLine(transform.position, transform.position + -transform.up * 0.5f, Color.magenta);

        if(!hasJumped && feetHit && !grounded)
        {
            // A normal.y above 0.5 means a surface tilted less than 60 degrees; surfaces found
            // while a jump curve is running are ignored.
            if(feetHit.normal.y > 0.5f && !isJumping)
            {
                grounded = true;
            }
        }

        // Any miss clears grounded at once, even during a jump.
        if(!feetHit)
        {
            grounded = false;
        }

        if(!hasJumped && !feetHit && !isJumping)
        {
            if (otherPlayerObject.isJumping || otherPlayerObject.hasJumped)
            {
                if (grounded)
                   myEmojiHandler.DrawEmojis("Shock");
            }
        }

        if(!hasJumped && grounded )
        {
            if (otherPlayerObject.isJumping || otherPlayerObject.hasJumped)
            {
                // The grounded partner cries while the other is in the air on a frame where the
                // controller reports pullFrame.
                if(PlayerController.instance.pullFrame)
                    myEmojiHandler.DrawEmojis("Crying");
            }
        }

        if (!grounded && m_anim && m_anim.GetBool("Landing") == false)
        {
            // While airborne in the Jumping state, a 5-unit ray along the velocity, cast from 1.5
            // above, triggers Landing early when ground lies ahead. The animation speeds up with
            // velocity: a speed of 20 gives 1.2.
            if(m_anim.GetCurrentAnimatorStateInfo(0).IsName("Jumping"))
            {
                RaycastHit2D landingHit = Physics2D.Raycast(transform.position + Vector3.up * 1.5f, m_rigidBody.velocity.normalized, 5f, 1 << LayerMask.NameToLayer("Ground"));
                if(landingHit)
                {
                    m_anim.SetTrigger("Landing");
                    m_anim.SetBool("Jump", false);
                    m_anim.SetFloat("AnimSpeed", 1f + (m_rigidBody.velocity.magnitude/100f));
                }
            }
        }

        Debug.DrawLine(transform.position + Vector3.up * 1.5f, transform.position + Vector3.up * 1.5f + Vector3.right * (GroundSpawner.instance.currentGap + 1f), Color.red);

        // A jump needs this character's turn, ground, and a fresh press this frame.
        if (!hasJumped && grounded && myTurn && inputDown)
        {
            hasJumped = true;
            m_rigidBody.freezeRotation = false;
            // Counts jumps in a row started while the partner is airborne; Fire shows at exactly
            // 5, and a jump from ground-with-partner resets the count.
            if (otherPlayerObject.isGrounded == false)
            {
                doubleTapJumps++;
                if(doubleTapJumps == 5)
                    myEmojiHandler.DrawEmojis("Fire", otherPlayerObject.myEmojiHandler);
            }
            else
                doubleTapJumps = 0;
            
            if (m_anim)
            {
                m_anim.SetBool("Jump", true);
                m_anim.SetFloat("AnimSpeed", 1f);
            }
            hasReleasedTouch = false;
        }

        // Precedence groups this as (turn and jumped and held-or-released) or shouldStop. Jump
        // keeps running while a stop waits for the next physics step.
        if (myTurn && hasJumped && (inputPersist || inputUp) || shouldStop)
        {
            Jump(velocityPerFrame);
        }

        // Releasing ends the jump early and lets the partner start its own jump on landing if it
        // is still held.
        if (inputUp && myTurn && hasJumped)
        {
            Stop();
            m_rigidBody.isKinematic = false;
            otherPlayerObject.hasReleasedTouch = true;
        }

        // While held in the air and barely spinning, the body is turned upright at 360 degrees per
        // second.
        if (!grounded && hasJumped && m_rigidBody.angularVelocity < 1f && myTurn && inputPersist)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.identity, Time.deltaTime * 360f);
        }

        collisionFreeTime += Time.deltaTime;
    }

    public void Jump(float a_velocity)
    {
        // Once timer reaches JumpTime, a landing, a wall or Stop has ended the jump and the call
        // does nothing.
        if (timer < JumpTime)
        {
            float curveMultiplier = 1;
            // The first frame of a jump makes the body kinematic, records the start point, and
            // picks the base jump curve.
            if (timer == 0)
            {
                m_rigidBody.isKinematic = true;
                lastPos = transform.position;
                if (playerID == 1)
                {
                    AudioController.Play(PlayerController.instance.GetCurrentSkinInfo().jump);
                    AudioController.Play(PlayerController.instance.GetCurrentSkinInfo().exert);
                }
                else
                {
                    AudioController.Play(PlayerController.instance.GetCurrentSkinInfo().jump2);
                    AudioController.Play(PlayerController.instance.GetCurrentSkinInfo().exert2);
                }
                jumpStartPos = transform.position;
                currentJumpCurve = PlayerVars.instance.jumpCurve;
                jumpStartDifference = curveMultiplier;

                // When this character is behind its partner, the curve is stretched in time and
                // value by 1 + gap / curve end time. An end time of 4 and a gap of 2 give 1.5, so
                // the keys are multiplied by 1.5 and the jump reaches the partner.
                if (transform.position.x < otherPlayerObject.transform.position.x)
                {
                    float difference = Mathf.Abs(transform.position.x - otherPlayerObject.transform.position.x);
                    int newLength = currentJumpCurve.length;
                    curveMultiplier = 1 + difference / currentJumpCurve.keys[currentJumpCurve.length-1].time;
                    // Kept so FixedUpdate can scale the release velocity for a stretched jump. Each
                    // jump starts it at 1, so an unstretched jump is not scaled.
                    jumpStartDifference = curveMultiplier;
                    Keyframe[] newKeys = new Keyframe[newLength];
                    for (int i = 0; i < newLength; i++)
                        newKeys[i] = new Keyframe(currentJumpCurve.keys[i].time * curveMultiplier, currentJumpCurve.keys[i].value * curveMultiplier, currentJumpCurve.keys[i].inTangent, currentJumpCurve.keys[i].outTangent);
                    currentJumpCurve = new AnimationCurve(newKeys);
                }
            }

            // The jumpSpeed curve sets the pace. Dividing by about one 60 fps frame and
            // multiplying by deltaTime makes a curve value v advance the timer by roughly v per 60
            // fps frame, or 2v at 30 fps.
            float timerStep = (PlayerVars.instance.jumpSpeed.Evaluate(timer)/0.01666f) * Time.deltaTime;
            timer += timerStep;
            // The horizontal offset is the curve's end time scaled by the fraction of the jump
            // done.
            float x = currentJumpCurve.keys[currentJumpCurve.length - 1].time * (timer / JumpTime);
            // Dividing the stretched height by the stretch ratio restores the base height. A 1.5
            // stretch travels 1.5 times as far but peaks no higher.
            curveMultiplier = (currentJumpCurve.keys[currentJumpCurve.length - 1].time) / (PlayerVars.instance.jumpCurve.keys[PlayerVars.instance.jumpCurve.length-1].time) ;
            Vector3 targetPos = new Vector3(jumpStartPos.x + x, jumpStartPos.y + currentJumpCurve.Evaluate(x)/curveMultiplier, 0);

            Vector2 dir = (targetPos - lastPos).normalized;
            // Sweeps from a point 0.25 above the last position toward the target, adding half the
            // collider's size along the path. Solid ground in the way pins x so the collider's
            // edge meets the hit, and the jump ends.
            RaycastHit2D hit = Physics2D.Raycast(lastPos + new Vector3(0, 0.25f, 0), dir, Vector3.Distance(lastPos, targetPos + Vector3.Scale(dir, m_collider.bounds.extents)), 1 << LayerMask.NameToLayer("Ground"));
            if (hit)
            {
                if (!hit.collider.isTrigger)
                {
                    targetPos.x = hit.point.x - m_collider.bounds.extents.x;
                    timer = JumpTime;
                }
            }

            // Velocity is the new position minus the old, divided by deltaTime: moving 0.2 in 0.02
            // s gives 10 units/s.
            currentVelocity = lastPos;
      
            Debug.DrawLine(transform.position, targetPos, new Color(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f)), 60);
            // With a step of 100 this places the body at the target unless the target is more than
            // 100 units away.
            transform.position = Vector3.MoveTowards(lastPos, targetPos, 100.0f);

            currentVelocity -= transform.position;
            currentVelocity = -currentVelocity;
            currentVelocity /= Time.deltaTime;
            lastPos = transform.position;
            isJumping = true;

            if (grounded)
                grounded = false;  

            if (timer >= JumpTime)
                Stop();
        }
    }
    Vector3 jumpStartPos = Vector3.zero;
    float jumpStartDifference;

    void FixedUpdate()
    {
        // The handoff runs in the physics step. The body becomes dynamic again and its position is
        // synced to the transform, which Jump moved directly.
        if(shouldStop)
        {
            m_rigidBody.isKinematic = false;
            m_rigidBody.position = transform.position;
            if (isGrounded == false)
            {
                // An airborne release keeps part of the jump's x speed and drops at
                // releaseDropSpeed, both scaled by the stretch factor (at least 1). For example, x
                // speed 10, maintain 0.5 and stretch 1.5 give 7.5.
                m_rigidBody.velocity = new Vector2(currentVelocity.x * releaseXVelocityMaintain * Mathf.Max(1,jumpStartDifference), -releaseDropSpeed * Mathf.Max(1, jumpStartDifference));
                currentVelocity = Vector2.zero;
            }
            // Passes the turn. The partner's timer is reset to 0 so its next Jump starts at the
            // beginning of the curve.
            myTurn = false;
            otherPlayerObject.myTurn = true;
            otherPlayerObject.turnPFX.gameObject.SetActive(true);
            otherPlayerObject.turnPFX.Play();
            turnPFX.gameObject.SetActive(false);
            turnPFX.Play();
            otherPlayerObject.hasJumped = false;
            timer = JumpTime;
            otherPlayerObject.timer = 0;
            isJumping = false;
            shouldStop = false;
        }
    }

    /// <summary>
    /// Only raises the flag; FixedUpdate does the work, and until then Update keeps calling Jump.
    /// </summary>
    public void Stop()
    {
        shouldStop = true;
    }

    public void SwapSkin()
    {
        // The old art's local pose is saved so the new model appears in the same place.
        Vector3 prevpos = characterArt.transform.localPosition;
        Quaternion prevRot = characterArt.transform.localRotation; 
        Destroy(characterArt);
        
        GameSkin skin = PlayerController.instance.skinInfo[PlayerController.currentSkin];

        if (playerID == 1)
            characterArt = Instantiate(skin.player1Model);
        if (playerID == 2)
            characterArt = Instantiate(skin.player2Model);

        characterArt.transform.SetParent(transform);
        characterArt.transform.localPosition = prevpos;
        characterArt.transform.localRotation = prevRot;

        // Each character gets its own instance of the skin's animator controller.
        if (playerID == 1)
            characterArt.GetComponent<Animator>().runtimeAnimatorController = Instantiate(skin.playerAnimatorController);

        if (playerID == 2)
            characterArt.GetComponent<Animator>().runtimeAnimatorController = Instantiate(skin.playerAnimatorController2);

        m_anim = characterArt.GetComponent<Animator>();
        if (m_anim == null)
            m_anim = characterArt.GetComponentInChildren<Animator>();

        // Read before the trail can be destroyed below.
        Vector3 prevTrailPos = trailObject.transform.localPosition;

        // If the skin has no trail, the old trail object is kept rather than destroyed.
        if (skin.playerTrail != null)
        {
            Destroy(this.trailObject);
        }
        else
        {
            Debug.LogError("ERROR: No playerTrail set for " + skin.name + " character!" + "\n -* Using Previous playerTrail to avoid CRASH! *- ");
        }

        if (playerID == 1)
        {
            if (skin.playerTrail != null)
            {
                trailObject = Instantiate(skin.playerTrail.gameObject, transform);
            }
            else
            {
                Debug.LogError("ERROR: No playerTrail set for " + skin.name + " character!");
            }
            trailObject.transform.localPosition = prevTrailPos;
        }

        if (playerID == 2)
        {
            if (skin.playerTrail != null)
            {
                trailObject = Instantiate(skin.playerTrail2.gameObject, transform);
            }
            else
            {
                Debug.LogError("ERROR: No playerTrail set for " + skin.name + " character!");
            }
            trailObject.transform.localPosition = prevTrailPos;
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Draws the same vertical span the feet box cast covers.
        Gizmos.DrawLine(transform.position + Vector3.up * 0.5f, transform.position + Vector3.down * 1f);
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        // A character that is already grounded ignores new contacts, so wall hits are only handled
        // while airborne.
        if (grounded)
            return;

        if (myTurn && hasJumped)
        {
            // A jumping character landing on upward-facing ground gives the turn to its partner
            // with a fresh timer.
            if ((col.contacts[0].normal.y > 0.5f && !grounded && col.gameObject.layer == LayerMask.NameToLayer("Ground")))
            {
                this.otherPlayerObject.myTurn = true;
                this.myTurn = false;
                this.grounded = true;
                otherPlayerObject.timer = 0;
                timer = JumpTime;
                hasJumped = false;
                turnPFX.Stop();
                turnPFX.gameObject.SetActive(false);
                
                otherPlayerObject.turnPFX.gameObject.SetActive(true);
                otherPlayerObject.turnPFX.Play();
                collisionTimer = 0f;
            }
        }

        bool flatGround = false;

        // A contact counts as flat when it faces mostly up or down.
        for (int i = 0; i < col.contacts.Length; i++)
        {
            if (Mathf.Abs(col.contacts[i].normal.y) > 0.5f)
            {
                flatGround = true;
                break;
            }
        }

        if (flatGround)
        {
            // Hearts show when the characters land within one unit of each other horizontally.
            if(Mathf.Abs(transform.position.x - otherPlayerObject.transform.position.x) < 1f && otherPlayerObject.isGrounded)
                myEmojiHandler.DrawEmojis("Hearts", otherPlayerObject.myEmojiHandler);

            Vector2 contactCentre;
            contactCentre = new Vector2();
            int pointCount = 0;
            Vector3[] floorContacts = new Vector3[2];
            for (int i = 0; i < col.contacts.Length; i++)
            {
                if (Mathf.Abs(col.contacts[i].normal.y) > 0.5f)
                {
                    pointCount++;
                    contactCentre += col.contacts[i].point;
                    floorContacts[i] = col.contacts[i].point;
                }
            }

            // pointCount is at least 1 here, because flatGround needed a matching contact.
            contactCentre /= pointCount;

            int feetDirection = 1;
            if (contactCentre.x < transform.position.x)
                feetDirection *= -1;

            float difference = contactCentre.x - transform.position.x;

            // The contact centre's offset from the pivot, over the half width. With half width
            // 0.5, an offset of 0.3 gives 0.6 and the character topples; an offset of 0.2 gives
            // 0.4 and shows Worried.
            float percentage = Mathf.Abs(difference / m_collider.bounds.extents.x);
            if (pointCount == 0)
                percentage = 0;

            if (percentage > fallDistancePercentage)
            {
                m_rigidBody.freezeRotation = false;
                myEmojiHandler.DrawEmojis("Poop");
            }
            else
            {
                // Rotation is frozen only when the relative speed is above about 1.41 (squared
                // speed above 2).
                if (col.relativeVelocity.sqrMagnitude > 2f)
                {
                    m_rigidBody.freezeRotation = true;
                }

                if(percentage > animDistancePercentage)
                {
                    if(feetDirection == -1)
                    {
                        myEmojiHandler.DrawEmojis("Worried");
                    }
                    else
                    {
                        myEmojiHandler.DrawEmojis("Worried");
                    }
                }
            }

            // Landing during a jump ends the curve, steps back one frame of relative motion, and
            // returns the body to physics.
            if(hasJumped && timer < JumpTime)
            {
                timer = JumpTime;
                transform.position -= (Vector3)col.relativeVelocity * Time.deltaTime;
                m_rigidBody.isKinematic = false;
            }

            // Horizontal speed is cleared so the character does not slide after landing.
            m_rigidBody.velocity = new Vector2(0, m_rigidBody.velocity.y);

            GroundScorer gs = col.gameObject.GetComponent<GroundScorer>();

            if (gs)
            {            
                // AddScore works on a copy of the shared block index and writes the result back
                // only on success.
                int newLastBlockLanded = lastBlockLanded;
                if (gs.AddScore(ref newLastBlockLanded))
                {
                    // A leapfrog is this character passing a block index that its partner set;
                    // more than 10 in a row shows Frog.
                    if(myLastBlock < lastBlockLanded && newLastBlockLanded > lastBlockLanded)
                    {
                        consecutiveLeapFrogs++;

                        if(consecutiveLeapFrogs > 10)
                            myEmojiHandler.DrawEmojis("Frog");
                    }

                    // Advancing more than one block, for example from 4 to 6, shows Glasses.
                    if((newLastBlockLanded - lastBlockLanded) > 1)
                    {
                        myEmojiHandler.DrawEmojis("Glasses");
                    }

                    if(landedCenter)
                    {
                        myEmojiHandler.DrawEmojis("Smile");
                    }

                    myLastBlock = newLastBlockLanded;
                    lastBlockLanded = newLastBlockLanded;
                } else
                {
                    myLastBlock = newLastBlockLanded;
                    consecutiveLeapFrogs = 0;
                }

                // Resets the fall threshold and raises the camera cap using the same formula as
                // Start.
                prevPlatformY = transform.position.y - 1f;
                m_cam.yCap = Mathf.Max(m_cam.yCap, transform.position.y - m_cam.GetComponent<Camera>().orthographicSize * 0.75f * (720f / 405f));
            }

            if (playerID == 1)
                AudioController.Play(PlayerController.instance.GetCurrentSkinInfo().land);
            else
                AudioController.Play(PlayerController.instance.GetCurrentSkinInfo().land2);

            // Landing during this character's death sequence, while the partner is not dying,
            // cancels slow motion and ends the sequence.
            if (deathSequence && !otherPlayerObject.deathSequence)
            {
                m_cam.DeathCameraTarget(null);
                StartCoroutine("ResetTime");
                deathSequence = false;
                otherPlayerObject.myEmojiHandler.DrawEmojis("Muscles");
            }

            // If the button is still held when a character lands after its partner released, the
            // jump is armed at once. The early return skips the turn logic and the final grounded
            // assignment.
            if (myTurn && !hasJumped && hasReleasedTouch)
            {
                if (Input.GetKey(KeyCode.Space) || Input.GetMouseButton(0))
                {
                    hasJumped = true;
                    hasReleasedTouch = false;
                    if (m_anim)
                    {
                        m_anim.SetBool("Jump", true);
                        m_anim.SetFloat("AnimSpeed", 1f);
                    }
                    return;
                }
            }

            if (!myTurn)
            {
                // A character without the turn takes it back when it lands while neither character
                // is grounded and the partner is not jumping.
                if (col.contacts[0].normal.y > 0.5 && !grounded && !otherPlayerObject.grounded && !otherPlayerObject.isJumping && col.gameObject.layer == LayerMask.NameToLayer("Ground"))
                {
                    this.otherPlayerObject.myTurn = false;
                    this.myTurn = true;
                    this.grounded = true;
                    timer = 0;
                    hasJumped = false;
                    turnPFX.Play();
                    turnPFX.gameObject.SetActive(true);
                 
                    otherPlayerObject.turnPFX.gameObject.SetActive(false);
                    otherPlayerObject.turnPFX.Stop();
                    collisionTimer = 0f;
                    m_rigidBody.isKinematic = false;
                }
            }  
            grounded = true;
        }
        else
        {         
            // A contact that is neither floor nor ceiling is treated as a wall hit.
            if (!deathSequence)
            {
                m_cam.DeathCameraTarget(transform);
                StartCoroutine("SlowDownTime");
            }

            // The bounce impulse is twice the relative speed, capped at 30 times the mass: speed 8
            // with mass 0.5 gives min(16, 15) = 15.
            m_rigidBody.AddForceAtPosition(col.contacts[0].normal * Mathf.Min(col.relativeVelocity.magnitude * 2f, 30f * m_rigidBody.mass ), col.contacts[0].point, ForceMode2D.Impulse);

            // Only hits with relative speed above 10 play sounds, spawn an effect and count toward
            // wallHits.
            if (col.relativeVelocity.sqrMagnitude > 100f)
            {
                if (playerID == 1)
                {
                    AudioController.Play(PlayerController.instance.GetCurrentSkinInfo().impact);
                    AudioController.Play(PlayerController.instance.GetCurrentSkinInfo().pain);
                }
                else
                {
                    AudioController.Play(PlayerController.instance.GetCurrentSkinInfo().impact2);
                    AudioController.Play(PlayerController.instance.GetCurrentSkinInfo().pain2);
                }

                GameObject hitPfx = wallHitPFX.RetrieveOrCreate(landingPFX.gameObject);
                hitPfx.transform.position = new Vector3(col.contacts[0].point.x, col.contacts[0].point.y, transform.position.z);
                // The pooled landing effect is flipped upside down for wall hits.
                hitPfx.transform.rotation = Quaternion.Euler(new Vector3(-180, 0, 0));
                StartCoroutine(RecycleHitPFX(hitPfx, 0.5f));

                wallHits++;
                if (wallHits == bandaidThreshold)
                {
                    myEmojiHandler.DrawEmojis("BandAid");
                }
                if (wallHits == skullThreshold)
                {
                    myEmojiHandler.DrawEmojis("Skull");
                }
            }

            // Restarts the end-of-round countdown from its full half second.
            deathSequence = true;
            reloadDelay = 0.5f;
            m_rigidBody.freezeRotation = false;
        }
    }

    void OnCollisionExit2D(Collision2D col)
    {
        // Leaving ground zeroes the collision-free timer that Update builds up.
        if (col.collider.gameObject.layer == LayerMask.NameToLayer("Ground"))
            collisionFreeTime = 0f;
    }

    void OnCollisionStay2D(Collision2D col)
    {
        if (m_anim)
        {
            // A Jumping state still running during contact is switched to Landing.
            if (m_anim.GetCurrentAnimatorStateInfo(0).IsName("Idle") == false)
            {
                if (m_anim.GetCurrentAnimatorStateInfo(0).IsName("Jumping"))
                {
                    m_anim.SetTrigger("Landing");
                    m_anim.SetBool("Jump", false);
                }
            }
        }

        bool flatGround = false;
        collisionTimer += Time.deltaTime;

        foreach (ContactPoint2D cp in col.contacts)
        {
            if (cp.normal.y > 0.5f)
            {
                flatGround = true;
                grounded = true;
                collisionTimer = 0;

                // A body at rest that is tilted is snapped upright.
                if(m_rigidBody.velocity == Vector2.zero && this.transform.rotation != Quaternion.identity)
                {
                    transform.rotation = Quaternion.identity;
                    m_rigidBody.freezeRotation = false;
                }
                break;
            }
        }

        // Touching only non-upward surfaces for more than 0.75 s breaks the rope. The static flag
        // makes this happen once across both characters; both characters then count as jumped, and
        // this one dies.
        if (flatGround == false && collisionTimer > 0.75f && RopeSegment.disableSegmentsHack == false)
        {
            Destroy(GetComponent<Joint2D>());
            RopeSegment.disableSegmentsHack = true;
            hasJumped = true;
            otherPlayerObject.hasJumped = true;
            isDead = true;
            if (m_anim)
            {
                m_anim.SetBool("Jump", true);
                m_anim.SetBool("Landing", false);
                m_anim.Play("Jumping");
                // Clearing the animator stops Update and the other callbacks from changing the
                // forced Jumping animation.
                m_anim = null;
            }
            StartCoroutine("SlowDownTime");
        }

        // Any contact during a jump curve ends it and steps back one frame of this body's own
        // velocity.
        if (hasJumped && timer < JumpTime)
        {
            timer = JumpTime;
            transform.position -= (Vector3)m_rigidBody.velocity * Time.deltaTime;
            m_rigidBody.isKinematic = false;
        }
    }

    void OnTriggerStay2D(Collider2D col)
    {
        if(col.gameObject.layer == LayerMask.NameToLayer("CentreBonus"))
        {
            // The centre bonus counts only while the pivot is within the trigger's horizontal
            // bounds.
            if (transform.position.x > col.bounds.min.x && transform.position.x < col.bounds.max.x)
            {
                landedCenter = true;
            }
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.layer == LayerMask.NameToLayer("CentreBonus"))
        {
            landedCenter = false;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.layer == LayerMask.NameToLayer("SlowMo"))
        {
            m_cam.DeathCameraTarget(transform);
            StartCoroutine("SlowDownTime");
        }
    }

    IEnumerator SlowDownTime()
    {
        Time.timeScale = 0.2f;
        // Physics steps are scaled with time: 0.02 × 0.2 = 0.004 scaled seconds, which is still
        // 0.02 real seconds.
        Time.fixedDeltaTime = 0.02F * Time.timeScale;

        // Waits in real time, so slow motion lasts 1.25 real seconds.
        yield return new WaitForSecondsRealtime(1.25f);

        m_cam.DeathCameraTarget(null);

        // Time is raised by real elapsed time each frame, so going from 0.2 back to 1 takes about
        // 0.8 real seconds.
        while (Time.timeScale < 1f)
        {
            Time.timeScale = Mathf.Min(1f, Time.timeScale + Time.unscaledDeltaTime);
            Time.fixedDeltaTime = 0.02F * Time.timeScale;
            yield return null;
        }
    }

    IEnumerator ResetTime()
    {
        // Restores normal speed using the same ramp as SlowDownTime, but with no slowdown first.
        while (Time.timeScale < 1f)
        {
            Time.timeScale = Mathf.Min(1f, Time.timeScale + Time.unscaledDeltaTime);
            Time.fixedDeltaTime = 0.02F * Time.timeScale;
            yield return null;
        }
    }

    IEnumerator RecycleHitPFX(GameObject pfxInstance, float time)
    {
        // Waits in scaled time, so at a time scale of 0.2 the half second lasts 2.5 real seconds.
        yield return new WaitForSeconds(time);

        wallHitPFX.Recycle(pfxInstance);

        yield return null;
    }
}
