/*
 * Follows two player objects with a singleton camera. Start finds two PlayerObject instances and
 * records x and y offsets from the lowest and leftmost of them. After a first touch has started
 * play, LateUpdate moves the camera each frame toward the leftmost player's x plus its offset and
 * the lowest player's y plus its offset. The vertical target is held at a floor, and while it sits
 * on that floor the camera stays put unless a challenge level instance exists. ToggleXsmooth and
 * ToggleYSmooth switch each axis between SmoothDamp and constant-speed movement.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour {
    public static CameraScript instance = null;

    public GameObject[] playerObjects;
    private float YOffset;
    private float lastY;
    private float timer;
    private float xOffset;

    private Vector2 shakeIntensity;
    private float shakeTimer;
    private Vector3 shakeStartPos;
    public float yCap = 50;
    private Transform deathCameraTarget;
    private Camera m_cam;
    private Vector3 vel;
    private float defaultOrthoSize;

    private Rect onGuiRect = new Rect(0, 100, 400, 200);

    Vector3 lastPos;
    bool xSmooth, ySmooth;

    bool hasStarted = false;

    Transform leftMostPlayer;
    Transform bottomMostPlayer;
    float newXPos;
    float newYpos;

    void Awake()
    {
        // Only the first camera script becomes the shared instance; a later one destroys just this
        // component and leaves its GameObject in place.
        if(instance == null) { instance = this; }
        else
        {
            Destroy(this);
        }
    }
    public void ToggleXsmooth()
    {
        xSmooth = !xSmooth;
    }

    public void ToggleYSmooth()
    {
        ySmooth = !ySmooth;
    }
    void Start () {
        m_cam = GetComponent<Camera>();
        PlayerObject[] players = FindObjectsOfType<PlayerObject>();
        // Needs at least two PlayerObject instances in the scene and playerObjects sized for two
        // in the inspector; slots 0 and 1 take whatever order FindObjectsOfType returns.
        playerObjects[0] = players[0].gameObject;
        playerObjects[1] = players[1].gameObject;

        // YOffset keeps the camera's starting height above the lower player, so that gap is held
        // as the players move.
        YOffset = transform.position.y - Mathf.Min(playerObjects[0].transform.position.y, playerObjects[1].transform.position.y);
        lastY = transform.position.y;

        xOffset = 14.9f - Mathf.Min(playerObjects[0].transform.position.x, playerObjects[1].transform.position.x);

        defaultOrthoSize = m_cam.orthographicSize;

        Application.targetFrameRate = 60;
	}
	
	void LateUpdate () {

        lastPos = transform.position;

        if(GameController.currentState == GameStates.EOR || GameController.currentState == GameStates.MAIN_MENU) { return; }

        // Until the first touch the camera stays still; a touch that begins outside any UI
        // element, while GameController has not consumed input, switches the game to PLAYING.
        if(!hasStarted)
        {
            if(!GameController.InputConsumed)
            {
                if(Input.touchCount > 0)
                {
                    if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                        if (Input.GetTouch(0).phase == TouchPhase.Began)
                        {
                            GameController.currentState = GameStates.PLAYING;
                            hasStarted = true;
                        }
                }
            }
            return;
        }
        timer += Time.deltaTime;

        leftMostPlayer = playerObjects[0].transform.position.x < playerObjects[1].transform.position.x ? playerObjects[0].transform : playerObjects[1].transform;
        newXPos = leftMostPlayer.transform.position.x;
        newXPos += xOffset;

        bottomMostPlayer = playerObjects[0].transform.position.y < playerObjects[1].transform.position.y ? playerObjects[0].transform : playerObjects[1].transform;
        // The target is the lower player's y plus YOffset, but never below yCap + YOffset +
        // orthographic size; e.g. YOffset 2, size 5, yCap 50 gives a floor of 57, so a lower
        // player at 40 yields 57 and one at 60 yields 62.
        newYpos = Mathf.Max(YOffset + bottomMostPlayer.position.y, yCap + YOffset + m_cam.orthographicSize);
  
        // A target exactly on the floor skips movement on both axes, unless a challenge level
        // instance exists.
        if(newYpos != yCap + YOffset + m_cam.orthographicSize || ChallengeModePrefab.inst != null)
        {
            Vector3 newPos = transform.position;
            // SmoothDamp eases over 0.2 s and keeps per-axis velocity in vel between frames;
            // MoveTowards instead moves at a fixed 20 units per second on x and 2 on y.
            if (xSmooth)
                newPos.x = Mathf.SmoothDamp(lastPos.x, newXPos, ref vel.x, 0.2f);
            else
                newPos.x = Mathf.MoveTowards(lastPos.x, newXPos, 20 * Time.deltaTime);

            if (ySmooth)
                newPos.y = Mathf.SmoothDamp(lastPos.y, newYpos, ref vel.y, 0.2f);
            else
                newPos.y = Mathf.MoveTowards(lastPos.y, newYpos, 2 * Time.deltaTime);

            transform.position = newPos;

            float modValue = transform.position.x;

            if(modValue < leftMostPlayer.position.x + xOffset)
            {
                modValue += 10 * Time.deltaTime;
            }

            if (newYpos != lastY)
            {
                timer = 0;
                lastY = newYpos;
            }
        }

	}

    public void Shake( Vector2 a_shakeIntensity, float time)
    {
        shakeIntensity = a_shakeIntensity;
        shakeTimer = time;
    }

    public void DeathCameraTarget( Transform target)
    {
        deathCameraTarget = target;
    }
}
