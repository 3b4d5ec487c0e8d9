/*
 * Keeps this object's Animator in a static field, which the last instance to run Awake overwrites.
 */
using UnityEngine;

public class CoinAnimation : MonoBehaviour
{
    public static Animator m_anim;

    void Awake()
    {
        m_anim = GetComponent<Animator>();
    }
}
