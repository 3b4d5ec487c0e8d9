using UnityEngine;

[System.Serializable]
public class JackpotMultiple
{
    public float jackPotMultiplier;
}

public class Jackpot : MonoBehaviour
{
    public static Jackpot instance;

    public JackpotMultiple[] jackpotMultiples;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The multiplier of one entry drawn at random.
    /// </summary>
    public static float JackPot()
    {
        return instance.jackpotMultiples[Random.Range(0, instance.jackpotMultiples.Length)].jackPotMultiplier;
    }
}
