/*
 * Shows a tappable bonus object, its parent renderer's GameObject, that offers coins for watching
 * a rewarded ad. Start decides whether it appears, using a saved Unix-seconds timestamp and a
 * saved coin amount in PlayerPrefs. Update hit-tests touches against the "Jackpot" layer and opens
 * a Yes/No popup. On Yes, AdWatchCallback starts the ad, removes the object and saves a new coin
 * amount for the next appearance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class JackpotBonus : MonoBehaviour {

    [SerializeField]
    Text coinText;
    int coinsToAdd;

    [SerializeField]
    int minCoins = 100;
    [SerializeField]
    int maxCoins = 500;
    [SerializeField]
    int timeBetweenJackpotGoats = 120;

//In seconds.


    bool tapped;
    private void Start()
    {
        // When no rewarded ad can be shown, the object is hidden before any timing logic runs.
        if( !AdManager.IncentivizedAdAvaialable())
        {
            GetComponentInParent<SkinnedMeshRenderer>().gameObject.SetActive( false);
        }
        int lastGoatTime = PlayerPrefs.GetInt("Goat");

        // Seconds since the Unix epoch in UTC, cut to int; it is compared with the value saved
        // under "Goat".
        int currentTime = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1).ToUniversalTime()).TotalSeconds;

        // A zero stored time counts as "never seen". The local lastGoatTime stays 0, so the check
        // below sees a large gap and the object shows on first launch.
        if (lastGoatTime == 0) {
            PlayerPrefs.SetInt( "Goat",currentTime);
        }
        coinsToAdd = PlayerPrefs.GetInt("RandomCoinVal");
        // Example with timeBetweenJackpotGoats = 120: saved 1000, now 1100 gives a gap of 100,
        // which is under 120, so the object is hidden. At 1130 the gap is 130, so it shows and the
        // saved time becomes 1130.
        if ( currentTime - lastGoatTime < timeBetweenJackpotGoats) {
            if( GetComponentInParent<SkinnedMeshRenderer>()) {
                GetComponentInParent<SkinnedMeshRenderer>().gameObject.SetActive(false);
            }
        } else {
            if(coinsToAdd == 0) {
                // Int Random.Range excludes the upper bound, so defaults give 100 to 499. The
                // value is saved so the same amount is offered until an ad is watched.
                coinsToAdd = UnityEngine.Random.Range(minCoins, maxCoins);
                PlayerPrefs.SetInt( "RandomCoinVal", coinsToAdd);
            }
            PlayerPrefs.SetInt( "Goat", currentTime);
        }

    }
    void Update () {
        if (!GameController.InputConsumed) {
            if (Input.touchCount > 0) {
                if (Input.GetTouch(0).phase == TouchPhase.Began && GameController.currentState != GameStates.CHARSELECT) {
                    Vector3 wp = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                    // A zero direction vector makes this a point-area test of radius 0.1 at the
                    // touch position, masked to the "Jackpot" layer only.
                    RaycastHit2D hit = Physics2D.CircleCast(wp, 0.1f, Vector2.zero, 0.5f,  1 << LayerMask.NameToLayer("Jackpot") );

                    if (hit) {
                        if (hit.collider.gameObject == gameObject) {
                            UIPopup.DisplayTextOptions("Watch an ad for # coins?", AdWatchCallback, UIPopup.Close, "Yes", "No");
                            // Marks the touch as used so other scripts that check InputConsumed
                            // ignore it.
                            GameController.InputConsumed = true;
                            tapped = true;
                            AudioController.Play("Ad_Goat");
                            AudioController.Play("UI_Select");
                        }
                    }
                }
            }
        }
    }

    void AdWatchCallback()
    {
        // The three callbacks handle success, failure to complete and skip. Only success grants
        // coinsToAdd and zeroes the player's round coin count.
        AdManager.ShowVideoAd( ()=>
        {//On Success
            GameController.instance.CoinParam += coinsToAdd;

            UIPopup.DisplayTextSingleButton( "You got " + coinsToAdd.ToString() + "bonus Coins!", "Okay");
            
            PlayerController.instance.coinsCollectedThisRound = 0;
        },
        ()=>
        {//On Failed to Complete
        
        },
        ()=>
        {
            //Skipped
            UIPopup.DisplayTextSingleButton("No reward given because ad was skipped", "Okay");
        }
        );

        // Runs right after the ad is requested, without waiting for any callback. The object is
        // removed whether or not the reward is later given.
        Destroy(GetComponentInParent<SkinnedMeshRenderer>().gameObject);

        
        // Rolls the next offer now, so the next appearance skips the roll in Start.
        PlayerPrefs.SetInt( "RandomCoinVal", UnityEngine.Random.Range(minCoins, maxCoins));
        PlayerPrefs.Save();
    }
    void OnDestroy() {
    }
}
