/*
 * On start, destroys any bgMusic object kept from an earlier load, then finds this scene's
 * "bgMusic" object and keeps it across loads; the rate button calls TsAdsManager.RateUs.
 */
using UnityEngine;

public class MainScene : MonoBehaviour
{
    public GameObject Character1;
    public GameObject Character2;

    public static GameObject bgMusic;

    // Start is called before the first frame update
    void Start()
    {
        if (bgMusic != null)
            DestroyImmediate(bgMusic);

        bgMusic = GameObject.Find("bgMusic");
        DontDestroyOnLoad(bgMusic);

    }

    public void rateUsButton()
    {
        TsAdsManager.RateUs();
    }




}
