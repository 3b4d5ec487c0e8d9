/*
 * Shows challenge progress as "current / total−1" on three Text objects. SetTotalPlatforms stores
 * the total and activates every child. Reset destroys the challenge prefab instance and clears its
 * static fields before calling Die, while Rerty only calls Die.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChallengeScoreUpdater : MonoBehaviour {
	public static UIChallengeScoreUpdater inst = null;

	[SerializeField]
	private Text [] textObjects;
	int totalPlatforms;

	void Awake() {
		if(!inst) {
			inst = this;
		}
	}

	public void SetTotalPlatforms(int val) {
		totalPlatforms = val;
		foreach(Transform child in transform) {
			child.gameObject.SetActive(true);
		}
	}

	public void UpdateText(int currentVal) {
		// With a total of 10 and a current value of 3, each label reads "3 / 9"; textObjects needs
		// at least three entries.
		textObjects[0].text = currentVal + " / " + (totalPlatforms - 1);
		textObjects[1].text = currentVal + " / " + (totalPlatforms - 1);
		textObjects[2].text = currentVal + " / " + (totalPlatforms - 1);

	}

	public void Reset() {
		Destroy(ChallengeModePrefab.inst.gameObject);
		ChallengeModePrefab.quitting = true;
		ChallengeModePrefab.inst = null;
		GameController.instance.Die();
	}

	public void Rerty() {
		GameController.instance.Die();
	}
}
