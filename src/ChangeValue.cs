/*
 * Keeps a Slider and an InputField on the same GameObject in step, either of which may be absent,
 * and seeds them from the float PlayerPrefs value named by pref.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeValue : MonoBehaviour {

	// Use this for initialization
	void Start () {
        m_slider = GetComponent<Slider>();
        m_input = GetComponent<InputField>();

        // PlayerPrefs returns 0 for a missing key, so a stored 0 and no stored value both leave
        // the controls at their inspector values.
        float savedValue = PlayerPrefs.GetFloat(pref);
        if(m_slider != null)
            m_slider.value = (savedValue == 0 ? m_slider.value : savedValue);
        if (m_input != null)
            m_input.text = (savedValue == 0 ? m_input.text : savedValue.ToString()); 
    }
	
	public void SetValue(string val)
    {
        float parsedValue;
        // Text that is not a number, such as an emptied field, leaves the slider as it was.
        if(m_slider != null && float.TryParse(val, out parsedValue))
        {
            m_slider.value = parsedValue;
        }
        if(m_input != null)
        {
            m_input.text = val;
        } 
    }
    public void SetValue(float val)
    {
        if (m_input != null)
        {
            m_input.text = val.ToString();
        }
        if(m_slider != null)
        {
            m_slider.value = val;
        }
    }

    Slider m_slider;
    InputField m_input;
    public string pref;
}
