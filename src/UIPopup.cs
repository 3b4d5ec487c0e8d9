using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// This singleton class is a popup that can be controlled through its static methods.
/// 
/// Use:
/// <para></para>Description is the text that is displayed on the popup
/// <para></para>leftButtonText is the text on the left button
/// <para></para>rightButtonText is the text on the right button
/// <para></para>leftButtonCallback is what happens when you hit the left button
/// <para></para>rightButtonCallback is what happens when you hit the right button
/// </summary>
public class UIPopup : MonoBehaviour {
	public Button OkayButton;
	private Text okayText;
	public Button LeftButton;
	private Text leftText;
	public Button RightButton;
	private Text rightText;
	
	public GameObject panel;
	public Text Description;

	/// <summary>
	/// There is a single shared popup. The static methods need it present in the scene and need
	/// Start to have cached the button texts.
	/// </summary>
	private static UIPopup instance = null;

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(this);
		}
	}
	
	//caches the texts of the buttons
	void Start ()
	{
		leftText = LeftButton.GetComponentInChildren<Text>();
		rightText = RightButton.GetComponentInChildren<Text>();
		okayText = OkayButton.GetComponentInChildren<Text>();
	}

	//Displays and sets the one button popup.
	public static void DisplayTextSingleButton(string description, string buttonText = "Okay", Action buttonCallback = null)
	{
		// Adding Close means the button always hides the popup after the callback runs. A null
		// callback ends up as just Close.
		buttonCallback += Close;
		
		instance.Description.text = description;
		instance.okayText.text = buttonText;
		
		// Clears the previous popup's callbacks so they cannot fire again.
		instance.OkayButton.onClick.RemoveAllListeners();
		instance.OkayButton.onClick.AddListener(()=>{buttonCallback();});

		instance.OkayButton.gameObject.SetActive(true);
		instance.LeftButton.gameObject.SetActive(false);
		instance.RightButton.gameObject.SetActive(false);
		instance.panel.SetActive(true);
		// Forces the text and layout to rebuild now rather than on the next canvas update.
		instance.Description.SetAllDirty();
		Canvas.ForceUpdateCanvases();	
	}

	public static void DisplayCoinRewardedTextOptions(string description, string coinText, string leftButtonText = "Yes", string rightButtonText = "No", Action leftButtonCallback = null, Action rightButtonCallback = null)
	{
	}

	//Closes the popup
	public static void Close()
	{
		instance.panel.SetActive(false);
	}

	//displays popup with the given button texts, both buttons just close it
	public static void DisplayTextOptions(string description, string leftButtonText, string rightButtonText)
	{
		// With null callbacks, both buttons only close the popup.
		DisplayTextOptions(description, null, null, leftButtonText, rightButtonText);
	}

	//display popup with left and right actions, and text.
	public static void DisplayTextOptions(string description, Action leftButtonCallback = null, Action rightButtonCallback = null, string leftButtonText = "Yes", string rightButtonText = "No")
	{
		leftButtonCallback += Close;//remove this if you don't want the buttons to close the popup when clicked.
		rightButtonCallback += Close;//We assume they do.

		instance.Description.text = description;

		instance.leftText.text = leftButtonText;
		// Clears the previous popup's callbacks so they cannot fire again.
		instance.LeftButton.onClick.RemoveAllListeners();
		instance.LeftButton.onClick.AddListener(()=>{leftButtonCallback();});

		instance.rightText.text = rightButtonText;
		instance.RightButton.onClick.RemoveAllListeners();
		instance.RightButton.onClick.AddListener(()=>{rightButtonCallback();});

		instance.LeftButton.gameObject.SetActive(true);
		instance.RightButton.gameObject.SetActive(true);
		instance.OkayButton.gameObject.SetActive(false);
		instance.panel.SetActive(true);
	}
}
