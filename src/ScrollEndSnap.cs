/*
 * When a horizontal drag ends, this waits for the ScrollRect's momentum to fade, then eases the
 * layout to the nearest character slot. Start computes one slot's width from the layout's inner
 * width and the number of skins. Each drag end starts a snap coroutine, and each new drag start
 * stops it so the snap does not fight the finger.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;

public class ScrollEndSnap : MonoBehaviour, IEndDragHandler, IEventSystemHandler, IBeginDragHandler {
	public HorizontalLayoutGroup layoutInfo;

	private float intervals;


	void Start() {
		// Inner width is the width minus left and right padding; for example, width 1000 with
		// padding 50 on each side and 6 skins gives 900 / 6 = 150 per slot.
		float innerArea = layoutInfo.GetComponent<RectTransform>().sizeDelta.x - layoutInfo.padding.left - layoutInfo.padding.right;
		intervals = innerArea / PlayerController.instance.skinInfo.Length;
	}

	// To Check Whether a scroll has ended, and then move the view to the nearest position
	public void OnEndDrag(PointerEventData data) {
		StartCoroutine(lerpToClosestCharacter());
	}

	public void OnBeginDrag(PointerEventData data) {
		StopAllCoroutines();
	}

	IEnumerator lerpToClosestCharacter() {
		float speed = Mathf.Abs(GetComponent<ScrollRect>().velocity.x);
		float timer = 0;
		float lastXpos = GetComponent<ScrollRect>().normalizedPosition.x;

		// Gotta Wait for one frame to get velocity once the drag stops
		yield return null;

		// Lets the ScrollRect coast while it moves faster than 100 units per second, and stops
		// early if the position did not change between two frames.
		while(speed > 100) {
			if(lastXpos == GetComponent<ScrollRect>().normalizedPosition.x) break;
			lastXpos = GetComponent<ScrollRect>().normalizedPosition.x;
			speed = Mathf.Abs(GetComponent<ScrollRect>().velocity.x);
			yield return null;
		}

		// The following conditions check where the view stands between the intervals and move it to the nearest position
		float startingXPos = layoutInfo.GetComponent<RectTransform>().anchoredPosition.x;
		// Rounds to a slot index and clamps it to ±(count/2 − 1) for even counts or ±count/2 for
		// odd ones; for example, x = −320 with slots of 150 gives −2.13, then −2, then −300.
		float finalXPos = Mathf.Round(layoutInfo.GetComponent<RectTransform>().anchoredPosition.x / intervals);
		if(PlayerController.instance.skinInfo.Length % 2 == 0) {
			finalXPos = Mathf.Clamp(finalXPos, -((PlayerController.instance.skinInfo.Length / 2) - 1), (PlayerController.instance.skinInfo.Length / 2) - 1);
		}
		else {
			finalXPos = Mathf.Clamp(finalXPos, -(PlayerController.instance.skinInfo.Length / 2), (PlayerController.instance.skinInfo.Length / 2));
		}
		finalXPos = finalXPos * intervals;

		// The fractional part of |start| / spacing, as a whole percent; for example, start 320
		// with spacing 100 gives 3.2 and finalVal 20.
		float val = Mathf.Abs(startingXPos) / layoutInfo.spacing;
		int finalVal = (int)((val - (int)val) * 100f);
		// For an even count, the target moves half a spacing, and the direction depends on the
		// sign of the start position and on whether the fraction is below 50.
		if(PlayerController.instance.skinInfo.Length % 2 == 0) {
			if(startingXPos > 0) {
				if(finalVal < 50) {
					finalXPos = finalXPos + layoutInfo.spacing / 2f;
				}
				else {
					finalXPos = finalXPos - layoutInfo.spacing / 2f;
				}
			}
			else {
				if(finalVal < 50) {
					finalXPos = finalXPos - layoutInfo.spacing / 2f;
				}
				else {
					finalXPos = finalXPos + layoutInfo.spacing / 2f;
				}
			}
		}

		// Zeroing velocity keeps the ScrollRect's inertia from pulling against the lerp.
		GetComponent<ScrollRect>().velocity = Vector2.zero;

		// The timer grows five times faster than real time, so the ease takes about 0.2 seconds.
		while(timer < 1.0f) {
			timer += Time.deltaTime * 5f;
			layoutInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(Mathf.Lerp(startingXPos, finalXPos, timer), layoutInfo.GetComponent<RectTransform>().anchoredPosition.y);
			yield return null;
		}
	}
}
