/*
 * Shows an hh:mm:ss countdown to a time stored under "ChristmasUnlock" as a DateTime binary
 * string. It shows zeros when the key is absent and stops at zero after that time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UnlockTimer : MonoBehaviour {
    private Text timerText;
    private DateTime unlockTime;
    private TimeSpan remainingTime;

	// Use this for initialization
	void Start ()
	{
        timerText = GetComponent<Text>();
        if (PlayerPrefs.HasKey("ChristmasUnlock"))
        {
            unlockTime = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("ChristmasUnlock")));
            // This value is recomputed in every Update before it is shown.
            remainingTime = DateTime.Now - unlockTime;
        }
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (!PlayerPrefs.HasKey("ChristmasUnlock"))
        {
            timerText.text = "00:00:00";
            return;
        }
        remainingTime = unlockTime - DateTime.Now;
        if (remainingTime < TimeSpan.Zero)
            remainingTime = TimeSpan.Zero;
        // Only the Hours component is shown, so whole days are dropped; 1 day and 2 hours displays
        // as "02:00:00".
        timerText.text = remainingTime.Hours.ToString("00") + ":" + remainingTime.Minutes.ToString("00") + ":" + remainingTime.Seconds.ToString("00");
    }
}
