/*
 * Wires the attached Button to show an optional interstitial ad, play the hit particles and start
 * a screen fade, then load sceneName by name once FadingSpeed seconds have passed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GoToNextSceneDirect : MonoBehaviour {
	[Header ("Next Scene Script")]
	public string sceneName;
	public bool showAdmobInterstitial;
	public bool showUnityInterstitial;
	public ParticleSystem hit;
	// Use this for initialization
	void Start () {
		GetComponent<Button>().onClick.AddListener(() =>
		{ 
			GoToNextScene();
		});
	}
	
	public void GoToNextScene()
	{
		// When both flags are set only the AdMob interstitial is shown; the Unity ad is tried only
		// when the AdMob flag is off.
		if (showAdmobInterstitial)
		{
			TsAdsManager.ShowAdmobInterstitial();
		}
		else
			if (showUnityInterstitial)
			{
				TsAdsManager.ShowUnityAd();
		}

		hit.Play ();
		StartCoroutine(NextScene());
	}
	
	IEnumerator NextScene()
	{
		ScreenFader.instance.sceneLoaded (1);
		yield return new WaitForSecondsRealtime(ScreenFader.instance.FadingSpeed);
		SceneManager.LoadScene (sceneName);
	}

}
