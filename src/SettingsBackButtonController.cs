/*
 * Escape closes the innermost open panel first: credits, then language, then this settings object.
 * It sets UIHandler.ESCConsumed so that UIHandler's LateUpdate does not also act on the same key
 * press.
 */
using UnityEngine;

public class SettingsBackButtonController : MonoBehaviour {

    [SerializeField] private GameObject credits;
    [SerializeField] private GameObject language;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
        {
            // Only one panel closes per press, because the else-if chain stops at the first active
            // one.
            if (credits.activeInHierarchy)
            {
                UIHandler.ESCConsumed = true;
                credits.SetActive(false);
            }
            else if(language.activeInHierarchy)
            {
                UIHandler.ESCConsumed = true;
                language.SetActive(false);
            }
            else if(gameObject.activeInHierarchy)
            {
                UIHandler.ESCConsumed = true;
                gameObject.SetActive(false);
            }
        }
	}
}
