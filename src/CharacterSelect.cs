/*
 * Runs the character carousel. Start builds one container per skin under a horizontal layout, each
 * holding both player models, greys out locked skins and scrolls the layout to the current skin.
 * Update scales each container by its distance from the centre and, when a new one crosses the
 * centre, rebinds the single cost button to selecting, buying or opening a challenge menu. The
 * next and previous buttons run a coroutine that lerps the layout one spacing step. current holds
 * the centred index, and setting it to a value at or above the skin count makes Update rebind.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelect : MonoBehaviour
{
    public static CharacterSelect inst = null;

    void Awake()
    {
        // Only the first instance registers; later ones are not destroyed, just left unreferenced.
        if (!inst)
        {
            inst = this;
        }
    }

    public HorizontalLayoutGroup playerLocator;

    public float charScale = 22;

    public Vector3 player1Pos;
    public Vector3 player2Pos;

    private float canvasWidth;

    private GameObject[] containers;

    public Camera mainCam;
    public Camera charSelectCam;

    public Text characterName;

    public Text cost;

    bool isQuitting;

    #region New Stuff

    float intervals;
    int current;
    #region Some Buttons, purchases

    [SerializeField]
    GameObject TennisDownload;

    [SerializeField]
    GameObject BouncyDownload;

    [SerializeField]
    GameObject FishyDownload;

    [SerializeField]
    GameObject CTADownload;

    [SerializeField]
    GameObject BoulderDownload;
    [SerializeField]
    GameObject IcarusDownload;

    [SerializeField]
    GameObject EpicPanel;

    [SerializeField]
    Text noAdsText;

    #endregion

    void OnEnable()
    {
        // The carousel renders through its own camera while shown; OnDisable swaps back.
        mainCam.enabled = false;
        charSelectCam.enabled = true;

        // 999 matches no container while there are fewer than 999 skins, so the next Update treats
        // the centred one as newly selected and rebinds the button.
        current = 999;

        if(containers != null)
        {
            // containers is null until Start runs, so the first enable skips this; later enables
            // restore full colour to unlocked skins, relying on containers and skinInfo sharing
            // indices.
            for (int i = 0; i < containers.Length; i++)
            {
                if(SkinManager.unlockedCharacters.Contains(PlayerController.instance.skinInfo[i].name))
                {
                    UpdateMaterialsForPurchase(i);
                }
            }
        }
    }

    void OnDisable()
    {
        // Once the application is quitting, the camera swap is skipped.
        if (isQuitting) return;
        charSelectCam.enabled = false;
        mainCam.enabled = true;
    }

    void OnApplicationQuit()
    {
        isQuitting = true;
    }
    #endregion

    void Start()
    {

        

        // Hides the first five PLAYSIDEBUTTONS values before the current skin's button is shown.
        for (int i = 0; i < 5; i++)
        { 
            EnableAndDisableButton((PLAYSIDEBUTTONS)i, false);
        }

		int skinCount = PlayerController.instance.skinInfo.Length;
		containers = new GameObject[skinCount];
        // Width = skin count * spacing + left and right padding; e.g. 10 skins, spacing 100 and
        // padding 20 on each side give 1040.
        playerLocator.GetComponent<RectTransform>().sizeDelta = new Vector2(skinCount * playerLocator.spacing + playerLocator.padding.left + playerLocator.padding.right, playerLocator.GetComponent<RectTransform>().sizeDelta.y);
        for (int i = 0; i < skinCount; i++)
        {
            // Each container is an empty GameObject with a LayoutElement so the layout group
            // spaces it; its local z is set to -20 after parenting.
            containers[i] = new GameObject();
            containers[i].transform.SetParent(playerLocator.transform);
            containers[i].transform.localScale = Vector3.one;
            containers[i].AddComponent<LayoutElement>();
            Vector3 localPos = containers[i].transform.localPosition;
            localPos.z = -20;
            containers[i].transform.localPosition = localPos;

           var player1 = Instantiate(PlayerController.instance.skinInfo[i].player1Model);
            player1.transform.SetParent(containers[i].transform);
            player1.transform.localScale = new Vector3(charScale, charScale, charScale);
            player1.transform.localPosition = player1Pos;
            // Both models are scaled by charScale, placed at the fixed player1Pos and player2Pos
            // offsets and turned 90 degrees about y.
            player1.transform.Rotate(new Vector3(0, 90f, 0f));

            var player2 = Instantiate(PlayerController.instance.skinInfo[i].player2Model);
            player2.transform.SetParent(containers[i].transform);
            player2.transform.localScale = new Vector3(charScale, charScale, charScale);
            player2.transform.localPosition = player2Pos;
            player2.transform.Rotate(new Vector3(0f, 90f, 0f));

            if (!SkinManager.unlockedCharacters.Contains(PlayerController.instance.skinInfo[i].name)){
                // Locked skins are tinted dark grey; Purchase and UpdateMaterialsForPurchase
                // restore white.
                ChildMaterialModifier.ChangeChildMaterialColour(containers[i].transform, new Color(0.19607843f, 0.19607843f, 0.19607843f, 1f));
            }

            // The whole container hierarchy, models included, is moved to the UI layer.
            SetLayerRecursively(containers[i], UnityEngine.LayerMask.NameToLayer("UI"));
        }

        // We need to work out what our intervals will be based on the players skin list
        /*
         * intervals = the player number of skins. We want to check the total width vs the
         * number of skins
         */
        float widthFixed = playerLocator.GetComponent<RectTransform>().sizeDelta.x - playerLocator.padding.left - playerLocator.padding.right;

        // With the width set above this equals spacing: (1040 - 40) / 10 = 100.
        intervals = widthFixed/PlayerController.instance.skinInfo.Length;

        float barPos = playerLocator.GetComponent<RectTransform>().sizeDelta.x - playerLocator.padding.left - playerLocator.padding.right;
        barPos = barPos / containers.Length;

        // Scrolls so the current skin is centred: with inner width 1000, 10 skins, spacing 100 and
        // currentSkin 3, barPos = 100 * 3 - 500 + 50 = -150.
        barPos *= PlayerController.currentSkin;
        barPos -= (playerLocator.GetComponent<RectTransform>().sizeDelta.x - playerLocator.padding.left - playerLocator.padding.right) / 2;
        barPos += playerLocator.spacing / 2;

        Vector2 pos = playerLocator.GetComponent<RectTransform>().anchoredPosition;
        pos.x = barPos;
        playerLocator.GetComponent<RectTransform>().anchoredPosition = pos;

        current = PlayerController.currentSkin;

        characterName.text = PlayerController.instance.skinInfo[current].name;
        AudioController.Play("Tick");
        cost.text = "Select";
        cost.GetComponentInParent<Button>().onClick.RemoveAllListeners();
        // The lambda captures a local copy, so later changes to current do not alter the bound
        // index.
        int final = current;
        cost.GetComponentInParent<Button>().onClick.AddListener(delegate { Select(final); });

        EnableAndDisableButton(PlayerController.instance.skinInfo[current].myButton, true);
        // Shows the remove-ads price unless noAds is already 1, in which case its parent button is
        // hidden.
        if (PlayerPrefs.GetInt("noAds") != 1)
        {
            noAdsText.text = IAPManager.GetCostText("remove_ads");
        } else
        {
            noAdsText.transform.parent.gameObject.SetActive(false);
        }
    }
  
    void Update()
    {
        // i holds the container count; j walks each container.
        for (int i = containers.Length, j = 0; j < i; ++j)
        {
            float x = containers[j].GetComponent<RectTransform>().anchoredPosition.x - playerLocator.padding.left;
            // myX is the container's x measured from the centre of the inner width, the same frame
            // as the layout's anchoredPosition.
            float myX = x - (playerLocator.GetComponent<RectTransform>().sizeDelta.x - (playerLocator.padding.left) - playerLocator.padding.right) / 2;

            //scale our characters as they lerp, makes it a little nicer
            Vector3 scale = containers[j].transform.localScale;
            // Scale falls linearly from 1 at the centre to a floor of 0.4: with spacing 100, a
            // container 50 off gets 0.5 and one 80 off gets 0.4 after clamping.
            scale = Vector3.one * Mathf.Clamp(1 - Mathf.Clamp01(Mathf.Abs((myX - playerLocator.GetComponent<RectTransform>().anchoredPosition.x) / playerLocator.spacing)), 0.4f, 1f);
            containers[j].transform.localScale = scale;

            //if our players anchoredPos is in the middle of the screen, we update our character info
            float dist = myX - playerLocator.GetComponent<RectTransform>().anchoredPosition.x;
            // A container counts as centred within one spacing, from -spacing/2 exclusive to
            // +spacing/2 inclusive; the current check makes the rebind happen once per newly
            // centred container.
            if (dist <= playerLocator.spacing / 2 && dist > -playerLocator.spacing/2 && current != j )
            {
                // When current holds the 999 or 99999 value it is set to j first, so the disable
                // call below indexes a real skin.
                if(current >= i)
                {
                    current = j;
                }
                EnableAndDisableButton(PlayerController.instance.skinInfo[current].myButton, false);
                EnableAndDisableButton(PlayerController.instance.skinInfo[j].myButton, true);

                current = j;
                AudioController.Play("Tick");

                characterName.text = PlayerController.instance.skinInfo[j].name;
                if (!SkinManager.unlockedCharacters.Contains(PlayerController.instance.skinInfo[j].name))
                {
                    if (PlayerController.instance.skinInfo[j].rarity == RarityLevel.EPIC)
                    {
                        EpicPanel.SetActive(true);
                    } else
                    {
                        EpicPanel.SetActive(false);
                    }
                    // Challenge-only skins cannot be bought; the button closes character select
                    // and opens the matching challenge menu. The return leaves Update, so the
                    // remaining containers are not rescaled this frame.
                    if (PlayerController.instance.skinInfo[j].rarity == RarityLevel.NON_UNLOCKABLE)
                    {
                        cost.text = "Challenge Mode!";
                        cost.GetComponentInParent<Button>().onClick.RemoveAllListeners();
                        switch (PlayerController.instance.skinInfo[j].challengeType)
                        {
                            case challengeTypes.christmas:
                                cost.GetComponentInParent<Button>().onClick.AddListener(delegate { UIHandler.instance.leaveCharacterSelect(); UIHandler.instance.AdventUI.SetActive(true); });
                                break;
                            case challengeTypes.kitten:
                                cost.GetComponentInParent<Button>().onClick.AddListener(delegate { UIHandler.instance.leaveCharacterSelect(); UIHandler.instance.KittenUI.SetActive(true); });
                                break;
                        }
                        return;
                    }

                    // The product id is character_ plus the lower-case name with spaces and commas
                    // removed, e.g. "Christmas Elves" becomes character_christmaselves.
                    string toGet = IAPManager.GetCostText("character_" + PlayerController.instance.skinInfo[j].name.ToLower().Replace(" ", string.Empty).Replace(",", string.Empty));

                    // A zero or empty price is shown as Unavailable and the button's interactable
                    // state is left as it was; the purchase listener is still bound below.
                    if(toGet.Equals("$0.00") || string.IsNullOrEmpty(toGet))
                    {
                        toGet = "Unavailable";
                    } else
                    {
                        cost.GetComponentInParent<Button>().interactable = true;
                    }
                    cost.text = toGet;
                    cost.GetComponentInParent<Button>().onClick.RemoveAllListeners();
                    string unlockName = PlayerController.instance.skinInfo[j].name;
                    // i2 copies j because the for-loop variable is shared by all iterations, and a
                    // lambda capturing j would see its final value.
                    int i2 = j;
                    cost.GetComponentInParent<Button>().onClick.AddListener(delegate { Purchase(unlockName, i2); });
                }
                else
                {
                    // Unlocked skins get a Select button and the epic panel is hidden.
                    cost.GetComponentInParent<Button>().interactable = true;
                    cost.text = "Select";
                    cost.GetComponentInParent<Button>().onClick.RemoveAllListeners();
                    int i2 = j;
                    cost.GetComponentInParent<Button>().onClick.AddListener(delegate { Select(i2); });
                    EpicPanel.SetActive(false);
                }
            }

            
        }
    }

    void SetLayerRecursively(GameObject obj, int layer)
    {
        obj.layer = layer;

        foreach (Transform child in obj.transform)
        {
         
            // Recurses depth-first through every descendant.
            SetLayerRecursively(child.gameObject, layer);

        }
    }

    public void NextCharacter( )
    {
        StartCoroutine(lerpToNextCharacter(1));
    }

    public void PreviousCharacter()
    {
        StartCoroutine(lerpToNextCharacter(-1));
    }

    void PlaceCharacter()
    {
    }

    IEnumerator<WaitForEndOfFrame> lerpToNextCharacter(int dir)
    {
        // start the lerp
        float speed = 5.0f;
        float timer = 0;
        Vector2 startPos = playerLocator.GetComponent<RectTransform>().anchoredPosition;
        // Snaps the current position to the nearest multiple of intervals before the step is
        // added.
        float finalXPos = Mathf.Round(playerLocator.GetComponent<RectTransform>().anchoredPosition.x / intervals);
         finalXPos *= intervals;

        // we want to check if the final position will be a miliimal value away from center - distance between hoirz lgs
        // if the value is closer to the left bar we snap left
        // if the value is closer to the right snap right
        float currentPos = Mathf.Abs(startPos.x) / playerLocator.spacing;
        // finalVal is the fractional part of |x| / spacing scaled by spacing/2; e.g. x = -150 and
        // spacing 100 give 1.5, so 0.5 * 50 = 25, which the negative branch below turns into 75.
        int finalVal = (int)((currentPos - (int)currentPos) * (playerLocator.spacing / 2));

        // if we have a negative value we have to invert the result
        if(startPos.x < 0)
        {
            finalVal = 100 - finalVal;
        }
        Debug.Log(finalVal);

        // if we have an even amount of skins, our pos is shifted by half the spacing
        if (((PlayerController.instance.skinInfo.Length % 2) == 0))
        {
            if (finalVal < 50)
            {
                finalXPos += (playerLocator.spacing / 2);
            }else
            {
                finalXPos -= (playerLocator.spacing / 2);
            }
        }

        // dir is +1 from NextCharacter and -1 from PreviousCharacter, moving the target one
        // spacing.
        finalXPos += playerLocator.spacing * dir;

        Vector2 endPos = new Vector2(finalXPos, playerLocator.GetComponent<RectTransform>().anchoredPosition.y);

        // stops recoil
        playerLocator.GetComponentInParent<ScrollRect>().velocity = Vector2.zero;
        // timer rises by deltaTime * 5, so the move lasts about 0.2 s; timer can pass 1, and
        // Vector2.Lerp clamps t so the last frame lands on endPos.
        while(timer < 1)
        {
            timer += Time.deltaTime * speed;

            playerLocator.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(startPos, endPos, timer);
            
            yield return null;
        }

    }

    public void Purchase(string name, int i)
    {
        // The callback runs when the store responds, using the name and index captured from this
        // call.
        IAPManager.BuyNonConsumable("character_" + name.ToLower().Replace(" ", string.Empty).Replace(",", string.Empty), delegate (bool obj)
        {
            if (obj)
            {
                SkinManager.UnlockChar(name);
                SkinManager.SavePurchases();
                UIPopup.DisplayTextSingleButton("Purchase Successful", "Okay", null);

                ChildMaterialModifier.ChangeChildMaterialColour(containers[i].transform, Color.white);

                cost.text = "Select";
                cost.GetComponentInParent<Button>().onClick.RemoveAllListeners();
                int final = i;
                cost.GetComponentInParent<Button>().onClick.AddListener(delegate { Select(final); });
                EpicPanel.SetActive(false);

                // Buying an EPIC skin also sets noAds to 1 and saves prefs.
                if(PlayerController.instance.skinInfo[i].rarity == RarityLevel.EPIC)
                {
                    PlayerPrefs.SetInt("noAds", 1);
                    PlayerPrefs.Save();
                }
            }
            else
            {
                UIPopup.DisplayTextSingleButton("Purchase Failed: " + name, "Okay", UIPopup.Close);
            }
        });
    }

    public void UpdateMaterialsForPurchase(int index)
    {
        ChildMaterialModifier.ChangeChildMaterialColour(containers[index].transform, Color.white);
    }

    public void Select(int current)
    {
        // Applies the skin, returns to the SOR state, refreshes the UI and saves the index as
        // LastCharacter.
        PlayerController.instance.SetSkin(current);
        GameController.currentState = GameStates.SOR;
        UIHandler.instance.UpdateUI();
        PlayerPrefs.SetInt("LastCharacter", current);
        AudioController.Play("Select");
        PlayerPrefs.Save();
    }

    void EnableAndDisableButton(PLAYSIDEBUTTONS a_button, bool enable)
    {
        // Only Bouncy maps to an object here; other PLAYSIDEBUTTONS values change nothing.
        switch(a_button)
        {
            case PLAYSIDEBUTTONS.Bouncy: BouncyDownload.SetActive(enable); break;
        }
    }

    public void NoAdsPurchase()
    {
        IAPManager.BuyNonConsumable("remove_ads", delegate (bool obj)
        {
            if (obj)
            {
                UIPopup.DisplayTextSingleButton("Purchase Successfull", "Okay", null);
                // This is the same noAds flag that Start reads to hide the price and that EPIC
                // skin purchases set.
                PlayerPrefs.SetInt("noAds", 1);
            } else
            {
                UIPopup.DisplayTextSingleButton("Purhcase Failed", "Okay", null);
            }
        });
    }

    public void SetForceUpdate()
    {
        // 99999 is at or above the container count, so, like OnEnable's 999, the next Update
        // rebinds the button for the centred skin.
        current = 99999;
    }
}
