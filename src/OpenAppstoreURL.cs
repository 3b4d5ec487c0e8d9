using UnityEngine;

public class OpenAppstoreURL : MonoBehaviour {
    [SerializeField]
    string AppStoreID;
    [SerializeField]
    string AndroidBundleID;
    [SerializeField]
    string WebsiteUrl;

    public void Open()
    {
        Application.OpenURL("market://details?id=" + AndroidBundleID);
    }
    public void OpenWebsite()
    {
        Application.OpenURL(WebsiteUrl);
    }
}
