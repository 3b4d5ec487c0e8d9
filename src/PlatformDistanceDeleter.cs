/*
 * Once per second checks whether the main camera has moved far enough right of this platform, then
 * asks its GroundScorer to clean up.
 */
using UnityEngine;

public class PlatformDistanceDeleter : MonoBehaviour {

    /// <summary>
    /// Seconds between distance checks, so the comparison does not run every frame.
    /// </summary>
    float checkTimer = 1;
    float currentCheck;
    GameObject cameraObj;
    public GroundScorer scorer;

    void Start()
    {
        currentCheck = checkTimer;
        cameraObj = Camera.main.gameObject;
        scorer = GetComponent<GroundScorer>();
    }

    void Update()
    {
        currentCheck -= Time.deltaTime;
        if (currentCheck < 0)
        {
            // The threshold is three times the platform width plus the spawner's current gap. With
            // xSize 10 and gap 5, cleanup starts once the camera is more than 45 units past this
            // platform's x.
            if (cameraObj.transform.position.x > transform.position.x + (scorer.xSize + GroundSpawner.instance.currentGap) * 3)
            {
                scorer.Cleanup();
            }
            currentCheck = checkTimer;
        }
    }
}
