using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A challenge's reward display, found by its challenge type instead of RewardMeshSpawner.instance.
/// </summary>
public class AdventRewardMeshSpawner : RewardMeshSpawner
{
    public static Dictionary<challengeTypes, AdventRewardMeshSpawner> instances = new Dictionary<challengeTypes, AdventRewardMeshSpawner>();

    public challengeTypes challengeType;

    protected override void Awake()
    {
        instances[challengeType] = this;
    }

    /// <summary>
    /// Equip Now sets the skin and starts a new round, as EndOfRound's ChangeSkinAndPlay does.
    /// </summary>
    public void SetupEquipNowButton(int skinId)
    {
        equipNowButton.onClick.RemoveAllListeners();
        equipNowButton.onClick.AddListener(() =>
        {
            PlayerController.instance.Players[0].Reset();
            PlayerController.instance.Players[1].Reset();
            PlayerController.instance.SetSkin(skinId);
            GameController.instance.Die();
        });
    }
}
