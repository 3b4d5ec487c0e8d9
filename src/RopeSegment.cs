using UnityEngine;

/// <summary>
/// A rope link. disableSegmentsHack is set once a player is torn off; a new round's segment clears it.
/// </summary>
public class RopeSegment : MonoBehaviour
{
    public static bool disableSegmentsHack;

    void Awake()
    {
        disableSegmentsHack = false;
    }
}
