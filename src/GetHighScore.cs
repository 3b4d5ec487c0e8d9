/*
 * Shows the saved HighScore in this object's Text each time it is enabled, or 0 when none is
 * saved.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetHighScore : MonoBehaviour
{
    private void OnEnable()
    {
        this.GetComponent<Text>().text = PlayerPrefs.GetInt("HighScore").ToString();
    }
}
