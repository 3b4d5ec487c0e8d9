/*
 * Passes a button press to the shared UIHandler instance to open character selection.
 */
using UnityEngine;

public class OpenCharacterSelect : MonoBehaviour {
	
	public void ButtonPress() {
        UIHandler.instance.OpenCharacterSelect();
    }
}
