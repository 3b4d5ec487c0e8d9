/*
 * Holds recording hooks that do nothing, except ShowRecording, which tells the player replays are
 * unsupported; EveryplayStaticThumb reads the static screenshot.
 */
using UnityEngine;

public class EveryPlayHandler : MonoBehaviour
{

    private bool readyToRecord = false;
    private float currentTimer;
    [HideInInspector]
    public static Texture2D screenshot = null;

    private static bool isRecording;
    


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public static void StopRecording()
    {
    }

    public void RecordingAvailable(bool state)
    {
        
    }

    public void ShowRecording()
    {
        UIPopup.DisplayTextSingleButton("Replays are not supported on this device", "Okay", null);

    }

    public void ShowSharing()
    {
    }


   
}
