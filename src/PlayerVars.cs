/*
 * Jump tuning is set on this component. Awake registers it as the static instance and pushes five
 * of its floats into PlayerObject's statics. The two AnimationCurves stay reachable only through
 * instance, so PlayerObject sees these values only after this Awake has run.
 */
using UnityEngine;

/// <summary>
/// Jump tuning; Awake copies the values into PlayerObject's statics.
/// </summary>
public class PlayerVars : MonoBehaviour
{
    public static PlayerVars instance;

    public AnimationCurve jumpCurve;
    public AnimationCurve jumpSpeed;
    public float JumpTime;
    public float gravityModifier;
    public float playerMass;
    public float releaseDropSpeed;
    public float releaseXVelocityMaintain;

    void Awake()
    {
        instance = this;
        PlayerObject.JumpTime = JumpTime;
        PlayerObject.gravityModifier = gravityModifier;
        PlayerObject.playerMass = playerMass;
        PlayerObject.releaseDropSpeed = releaseDropSpeed;
        PlayerObject.releaseXVelocityMaintain = releaseXVelocityMaintain;
    }
}
