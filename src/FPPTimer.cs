/*
 * Shows the time left on a two-day offer window as HH:MM:SS, counted from the start time that
 * FPPUI saves under FPPTime.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using System;
using UnityEngine.UI;
public class FPPTimer : MonoBehaviour
{
    Text timerText;

    int FPPTimerStart;
    int totalSeconds;

    private void Start()
    {
        //Set variables and get the time onload.
        timerText = GetComponent<Text>();
        // Two days in seconds: 172800.
        totalSeconds = 2 * 24 * 60 * 60; 
        
        
    }

    private void OnEnable()
    {
        FPPTimerStart = PlayerPrefs.GetInt("FPPTime");
    }

    //Update to the nearest second.
    private void Update()
    {
        
        int curSeconds = (int)(DateTime.UtcNow - new DateTime(1970, 01, 01).ToUniversalTime()).TotalSeconds - FPPTimerStart;
        int result = totalSeconds - curSeconds;

        // Integer division picks out hours, minutes and seconds; a result of 3725 prints 01:02:05.
        timerText.text = Mathf.Floor(result / 60 / 60).ToString("00") + ":" + (Mathf.Floor(result / 60) % 60).ToString("00") + ":" + (result % 60).ToString("00");
    }
}
