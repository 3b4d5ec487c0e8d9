using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows the emoji child of a given name for a second and keeps the names earned this round.
/// </summary>
public class EmojiHandler : MonoBehaviour
{
    List<string> roundEmojis = new List<string>();
    GameObject shown;

    public void DrawEmojis(string name)
    {
        if (!roundEmojis.Contains(name))
            roundEmojis.Add(name);
        if (shown && shown.name == name)
            return;
        if (shown)
            shown.SetActive(false);
        StopAllCoroutines();
        foreach (Transform child in transform)
        {
            if (child.name == name)
                shown = child.gameObject;
        }
        shown.SetActive(true);
        StartCoroutine(Hide());
    }

    public void DrawEmojis(string name, EmojiHandler other)
    {
        DrawEmojis(name);
        other.DrawEmojis(name);
    }

    IEnumerator Hide()
    {
        yield return new WaitForSeconds(1f);
        shown.SetActive(false);
        shown = null;
    }

    /// <summary>
    /// Adds this round's names to PlayerPrefs "Emojis" ('+'-separated, no repeats).
    /// </summary>
    public void SaveEmojis()
    {
        List<string> saved = new List<string>(PlayerPrefs.GetString("Emojis").Split(new[] { '+' }, System.StringSplitOptions.RemoveEmptyEntries));
        foreach (string e in roundEmojis)
        {
            if (!saved.Contains(e))
                saved.Add(e);
        }
        PlayerPrefs.SetString("Emojis", string.Join("+", saved));
        PlayerPrefs.Save();
    }
}
