/*
 * Hooks the attached Button to show an optional interstitial, play the hit particles and start a
 * screen fade, then hands the build index sceneNumber to LoadingScene.LoadScene after FadingSpeed
 * seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GoToNextSceneScript : MonoBehaviour {
	[Header ("Next Scene Script")]
	public int sceneNumber;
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
	
	void GoToNextScene()
	{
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
		// The wait runs in real time, so it still ends while Time.timeScale is 0.
		yield return new WaitForSecondsRealtime(ScreenFader.instance.FadingSpeed);
		LoadingScene.LoadScene (sceneNumber);
	}

}
