using UnityEngine;

/// <summary>
/// A platform: its number along the run and its full width.
/// </summary>
public class GroundScorer : MonoBehaviour
{
    public int groundID;
    public float xSize;

    /// <summary>
    /// True when this platform is past last. last becomes this platform's id either way.
    /// </summary>
    public bool AddScore(ref int last)
    {
        bool scored = groundID > last;
        if (scored)
        {
            PlayerController.instance.score = groundID * 100;
            if (ChallengeModePrefab.inst != null)
                UIChallengeScoreUpdater.inst.UpdateText(groundID);
        }
        last = groundID;
        return scored;
    }

    public void Cleanup()
    {
        Destroy(gameObject);
    }
}
