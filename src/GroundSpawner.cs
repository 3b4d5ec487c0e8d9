using UnityEngine;

/// <summary>
/// Spawns platforms (transform at the platform's centre) left to right, currentGap apart, a few
/// platforms ahead of the main camera. Spawning is only in Start/Update, so a disabled spawner
/// spawns none.
/// </summary>
public class GroundSpawner : MonoBehaviour
{
    public static GroundSpawner instance;

    public GameObject groundPrefab;
    public float currentGap;

    float nextX;
    int nextID;
    float step;
    Transform cameraTransform;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        cameraTransform = Camera.main.transform;
        nextX = transform.position.x;
        Spawn();
    }

    void Update()
    {
        while (nextX < cameraTransform.position.x + 3 * step)
        {
            Spawn();
        }
    }

    void Spawn()
    {
        GameObject ground = Instantiate(groundPrefab);
        ground.transform.position = new Vector3(nextX, transform.position.y, transform.position.z);
        GroundScorer scorer = ground.GetComponent<GroundScorer>();
        scorer.groundID = nextID++;
        step = scorer.xSize + currentGap;
        nextX += step;
    }
}
