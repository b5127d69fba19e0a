/*
 * Opens an exit confirmation panel with a dark backdrop when Escape is held and hides the
 * main-page buttons; YesButton quits, and NoButton closes the panel and brings the buttons back,
 * each after a click sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ExitPopUp : MonoBehaviour {


	public GameObject ExitPopBg;
	public GameObject playOfMainPage;
	public GameObject rateOfMainPage;
	public GameObject ppOfMainPage;
	public GameObject ppPage;
	public GameObject blackTexture;
	public AudioSource buttonAudioSource;
	public AudioClip buttonClickSound;

	void Start () {
	
		ExitPopBg.SetActive(false);
		blackTexture.SetActive(false);	
	}


	void Update () {
	


		// GetKey is true on every frame the key is held, so the activeSelf check stops the panel
		// from reopening; nothing opens while ppPage is showing.
		if (Input.GetKey(KeyCode.Escape) && (!ExitPopBg.activeSelf) && (!ppPage.activeSelf)) {

			Debug.Log("Exit Button Pressed");



			ExitPopBg.SetActive(true);
			blackTexture.SetActive(true);
			// Each main-page object may be left unassigned; null ones are skipped here and in
			// NoButton.
			if (playOfMainPage != null) 
			{
								playOfMainPage.SetActive (false);
		    }
			if (rateOfMainPage != null) 
			{
				rateOfMainPage.SetActive (false);
			}
			if (ppOfMainPage != null) 
			{
				ppOfMainPage.SetActive (false);

			}




		}



					
		



	}


	public void YesButton()
	{
	   buttonAudioSource.PlayOneShot(buttonClickSound);
	   Application.Quit();

	}



	public void NoButton()
	{
		buttonAudioSource.PlayOneShot(buttonClickSound);
		ExitPopBg.SetActive(false);
		blackTexture.SetActive(false);
		
		if (playOfMainPage != null) 
				{
								playOfMainPage.SetActive (true);
		}
				if (rateOfMainPage != null) 
		{
			rateOfMainPage.SetActive (true);
		
		}
		if (ppOfMainPage != null) 
		{
			ppOfMainPage.SetActive (true);
			
		}




	}




}
