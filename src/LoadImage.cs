using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class LoadImage : MonoBehaviour
{

    // The cross-promotion ad server, host and optional port.
    public string adServerAddress = "203.0.113.10";
    string WebUrl;
    Texture2D tex;
    WWW Link;
    // Use this for initialization
    void Start()
    {
        // The three downloads run independently. When offline, each one does nothing and leaves
        // its GameManager field as it was.
        StartCoroutine(LoadImageInternet());
        StartCoroutine(GetTextLink());
        StartCoroutine(GetTextBool());
        Analytics.init();
    }

    //loading image from the web
    
    IEnumerator LoadImageInternet()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            WebUrl = "http://" + adServerAddress + "/unity-ads/api/getAdImg?id=1";
            // LoadImageIntoTexture replaces the 4x4 size with the downloaded image's own size.
            tex = new Texture2D(4, 4, TextureFormat.DXT1, false);
            Link = new WWW(WebUrl);
            yield return Link;

            // On a network or HTTP error, GameManager.Instance.texture is not changed.
            if (string.IsNullOrEmpty(Link.error))
            {
                Link.LoadImageIntoTexture(tex);

                /// to be used in displaying it in the hand
                GameManager.Instance.texture = tex;
            }
            Link.Dispose();
        }
    }

    //loading text from the web 

    IEnumerator GetTextLink()
    {

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            UnityWebRequest www = UnityWebRequest.Get("http://" + adServerAddress + "/unity-ads/api/getAdPs?id=1");
            yield return www.SendWebRequest();

            // On a network or HTTP error, GameManager.Instance.link is not changed.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                // store it for future use and display it on pressing the ad
                GameManager.Instance.link = www.downloadHandler.text;

                Debug.Log(www.downloadHandler.text);

                // Or retrieve results as binary data
                byte[] results = www.downloadHandler.data;
            }
            www.Dispose();
        }
    }



    IEnumerator GetTextBool()
    {

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            UnityWebRequest www = UnityWebRequest.Get("http://" + adServerAddress + "/unity-ads/api/getAdStatus?id=1");
            // The status is kept as the raw response string. No conversion to bool happens here.
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                // Show results as text
                Debug.Log(www.downloadHandler.text);

                //store to check
                GameManager.Instance.boolyesno = www.downloadHandler.text;

                // Or retrieve results as binary data
                byte[] results = www.downloadHandler.data;
            }
            www.Dispose();
        }
    }
}
