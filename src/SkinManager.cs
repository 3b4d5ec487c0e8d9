using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the unlocked character names, stored in PlayerPrefs "Players" as a '+'-separated list.
/// </summary>
public class SkinManager : MonoBehaviour {
	public static SkinManager instance = null;

	// unlocked
	public static List<string>  unlockedCharacters = new List<string>();

	/// <summary>
	/// This is static, so the list is read only once per run even if the scene reloads.
	/// </summary>
	private static bool hasLoaded = false;

	void Awake() {
		if(!instance) {
			instance = this;
		}
		else {
			Destroy(this);
		}
	}

	void Start() {
		if(!hasLoaded) {
			string val = PlayerPrefs.GetString("Players");
			if(string.IsNullOrEmpty(val)) {
				// With nothing saved, only "Climbers" is unlocked. It is not written to
				// PlayerPrefs until SavePurchases runs.
				UnlockChar("Climbers");
				hasLoaded = true;
				return;
			}
			// A trailing '+' and blank entries are skipped, and duplicates are dropped.
			val = val.TrimEnd(new []{'+'});
			string[] val2 = val.Split(new char[]{'+'} );
			if(val2 != null) {
				int len = val2.Length;
				for(int i = 0; i < len; i ++) {
					if(string.IsNullOrEmpty(val2[i].Trim())) {
						continue;
					}
					if(!unlockedCharacters.Contains(val2[i])) {
						unlockedCharacters.Add(val2[i]);
					}
				}
			}
		}
		hasLoaded = true;
	}

	public static void UnlockChar(string name) {
		if(!unlockedCharacters.Contains(name.Trim())) {
			unlockedCharacters.Add(name);
		}
	}

	/// <summary>
	/// A name containing '+' would split into separate entries on the next load.
	/// </summary>
	public static void SavePurchases() {
		string unlockPurchase = string.Empty;
		int len = unlockedCharacters.Count;
		for(int i = 0; i < len; i ++) {
			unlockPurchase += unlockedCharacters[i] + "+";
		}
		unlockPurchase = unlockPurchase.TrimEnd(new []{'+'});
		PlayerPrefs.SetString("Players", unlockPurchase);
		PlayerPrefs.Save();
	}

	void Update() {
	}

	void OnApplicationQuit() {
	}
}
