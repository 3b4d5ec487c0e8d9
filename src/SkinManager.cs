/*
 * Keeps the names of unlocked characters in a static list, stored in PlayerPrefs under "Players"
 * as one '+'-joined string. Start loads the list only once per run, because hasLoaded is static,
 * and seeds "Climbers" when nothing has been saved; UnlockChar adds names and SavePurchases writes
 * the list back.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkinManager : MonoBehaviour {
	public static SkinManager instance = null;

	// unlocked
	public static List<string>  unlockedCharacters = new List<string>();

	private static bool hasLoaded = false;

	void Awake() {
		if(!instance) {
			instance = this;
		}
		else {
			// Destroy(this) removes only this component from a duplicate object; the GameObject
			// remains.
			Destroy(this);
		}
	}

	void Start() {
		if(!hasLoaded) {
			string saved = PlayerPrefs.GetString("Players");
			if(string.IsNullOrEmpty(saved)) {
				UnlockChar("Climbers");
				hasLoaded = true;
				return;
			}
			// The trailing '+' is trimmed before Split; blank entries and names already in the
			// list are skipped, so "A+B+A" loads as A and B.
			saved = saved.TrimEnd(new []{'+'});
			string[] savedNames = saved.Split(new char[]{'+'} );
			if(savedNames != null) {
				int len = savedNames.Length;
				for(int i = 0; i < len; i ++) {
					if(string.IsNullOrEmpty(savedNames[i].Trim())) {
						continue;
					}
					if(!unlockedCharacters.Contains(savedNames[i])) {
						unlockedCharacters.Add(savedNames[i]);
					}
				}
			}
		}
		hasLoaded = true;
	}

	public static void UnlockChar(string name) {
		// The check uses the trimmed name, but the name is added exactly as it was passed.
		if(!unlockedCharacters.Contains(name.Trim())) {
			unlockedCharacters.Add(name);
		}
	}

	public static void SavePurchases() {
		string unlockPurchase = string.Empty;
		int len = unlockedCharacters.Count;
		for(int i = 0; i < len; i ++) {
			unlockPurchase += unlockedCharacters[i] + "+";
		}
		// Joins the names with '+' and drops the final separator, so A and B are saved as "A+B".
		unlockPurchase = unlockPurchase.TrimEnd(new []{'+'});
		PlayerPrefs.SetString("Players", unlockPurchase);
		PlayerPrefs.Save();
	}

	void Update() {
	}

	void OnApplicationQuit() {
	}
}
