using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ChallengeTimerSkip buys a skip of the challenge unlock timer.
/// </summary>
public class ChallengeTimerSkip : MonoBehaviour
{
  /// <summary>
  ///The price of the skip in text format.
  /// </summary>
  [SerializeField]
  private Text price;

  /// <summary>
  /// This method is linked to a button. It buys the challenge unlock and cancels notifications for the event.
  /// </summary>
  public void PurchaseTimeSkip()
  {
    // Buys a consumable; on success clears the stored Christmas unlock key and refreshes every
    // level button.
    IAPManager.BuyConsumable("challenge_mode_unlock", delegate(bool value)
    {
      if (value)
      {
        NotificationManager.CancelChristmasNotif();
        PlayerPrefs.DeleteKey("ChristmasUnlock");
        UIHandler.instance.AdventUnlockPopup.SetActive(true);
        AudioController.Play("UI_Xmas_Alert");
        UIPopup.DisplayTextSingleButton("Purchase successful", "Okay", null);
        EnterChallengeLevel[] levels = FindObjectsOfType<EnterChallengeLevel>();
        foreach (var level in levels)
          level.RefreshButtonStates();
      }
      else
        UIPopup.DisplayTextSingleButton("Purchase Failed", "Okay", null);
    });
  }

  /// <summary>
  /// Where we populate our UI text.
  /// </summary>
  void OnEnable()
  {
    price.text = IAPManager.GetCostText("challenge_mode_unlock");
  }
}
