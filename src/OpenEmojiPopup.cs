/*
 * Turns on the assigned emoji popup GameObject when OnPress is called. Start and Update do
 * nothing.
 */
using UnityEngine;

public class OpenEmojiPopup : MonoBehaviour {

    [SerializeField]
    GameObject emojiPopup;

    void Start () {
	
	}
	
	void Update () {
	
	}

    public void OnPress()
    {
        emojiPopup.SetActive(true);
    }
}
