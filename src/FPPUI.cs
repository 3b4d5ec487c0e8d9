/*
 * Shows the first-purchase package offer. The first time it opens, it saves the current Unix time
 * under FPPTime, which starts FPPTimer's countdown, and it wires the buy button to the store. A
 * successful purchase unlocks the Dragons character and hides the offer button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FPPUI : MonoBehaviour
{
    [SerializeField]
    private Button purchaseButton;

    public static int FPPStartTime = 0;

    private void OnEnable()
    {
        FPPStartTime = PlayerPrefs.GetInt("FPPTime");
        // Zero means the offer was never shown; after the first showing the saved start time is
        // kept.
        if(FPPStartTime == 0)
        {
            FPPStartTime = (int)(DateTime.UtcNow - new DateTime(1970, 01, 01).ToUniversalTime()).TotalSeconds;
            PlayerPrefs.SetInt("FPPTime", FPPStartTime);
            PlayerPrefs.Save();
        }
        
        // Cleared first so re-enabling does not add a second purchase handler.
        purchaseButton.onClick.RemoveAllListeners();
        
        purchaseButton.onClick.AddListener(() => IAPManager.BuyNonConsumable("first_purchase_package", purchaseResult));
        purchaseButton.GetComponentInChildren<Text>().text = IAPManager.GetCostText("first_purchase_package");
    }

    private void purchaseResult(bool result)
    {
        if (result)
        {
            // 1 is non-zero, so the start time is never reset again, and HasFPP stops
            // GameController from popping up the offer again.
            PlayerPrefs.SetInt("FPPTime", 1);
            PlayerPrefs.SetInt("HasFPP", 1);
            SkinManager.UnlockChar("Dragons");
            UIHandler.instance.FPP_SOR_Button.SetActive(false);
            PlayerPrefs.Save();

            UIPopup.DisplayTextSingleButton("Purchase successful!", "Okay", null);
        }

        else
        {
            UIPopup.DisplayTextSingleButton("Purchase Failed", "Okay", null);
        }
    }
}
