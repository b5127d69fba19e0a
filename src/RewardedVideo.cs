/*
 * Locks a button behind a rewarded video ad. On start, a PlayerPrefs flag keyed by the
 * GameObject's name either unlocks the button at once or routes clicks to a popup that hides other
 * buttons. Update keeps polling whether the ad placement is ready. OnPressed then plays the ad, or
 * briefly shows a no-video notice. A finished view saves the flag and unlocks the button the same
 * way Start does, while skipped or failed views only log.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class RewardedVideo : MonoBehaviour
{
    Button myButton;
    public GameObject videoIcon;
    string placementId = "rewardedVideo";
    Sprite videoIconSprite;
    public GameObject VideoAdPopUp;
    public GameObject nointernet;
    public GameObject[] arrayOfButtonsToHide=new GameObject[0];
    bool adAvailable;

	// Use this for initialization
	void Start ()
    {
        myButton = GetComponent<Button>();
        
        //if button has been activated before then no need to activate it again.
        if (PlayerPrefs.GetInt(gameObject.name) == 1)
        {
            myButton.interactable = true;
            GetComponent<GoToNextSceneDirect>().enabled = true;
            Destroy(videoIcon);
            videoIcon = null;
            // Removing this component stops the Update polling, and GoToNextSceneDirect handles
            // the button from then on.
            Destroy(this);
        }
        else
        {
            myButton.onClick.AddListener(() =>
            {
                ShowVideoAdPopUp();
            });
        }
    }
	
    public void OnPressed()
    {
        Debug.Log("Clicked");
        if (adAvailable)
        {
            // Closes the popup and restores the hidden buttons before the ad plays.
            OnNoButtonPressed();
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;

           Advertisement.Show(placementId, options);
        }
        else
        {
            nointernet.SetActive(true);//show popup that says no video availble 
            // The notice hides itself after one second through turnoffimage.
            Invoke("turnoffimage", 1);
        }
    }
    

    public void ShowVideoAdPopUp()
    {
        VideoAdPopUp.SetActive(true);

        for (int i = 0;i<arrayOfButtonsToHide.Length;i++) 
        {
            arrayOfButtonsToHide[i].SetActive(false);
        }      
    }

    public void OnNoButtonPressed()
    {
        VideoAdPopUp.SetActive(false);

        for (int i = 0; i < arrayOfButtonsToHide.Length; i++)
        {
            arrayOfButtonsToHide[i].SetActive(true);
        }
    }

    void turnoffimage()
    {
        nointernet.SetActive(false);
    }

    void Update()
    {
        // The check is false once the Button is missing or destroyed.
        if (myButton)
            adAvailable = Advertisement.IsReady(placementId);
     
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("-----------------------------Video completed - Offer a reward to the player-----------------------");
                //i add a key for each game object that is completed. so that i wont have problems in saving and resuming the game

                PlayerPrefs.SetInt(gameObject.name, 1);
                myButton.interactable = true;
                GetComponent<GoToNextSceneDirect>().enabled = true;
                Destroy(videoIcon);
                videoIcon = null;
                Destroy(this);
                break;
            case ShowResult.Skipped:
                Debug.LogWarning("------------------------Video was skipped - Do NOT reward the player-------------------------------");
                break;
            case ShowResult.Failed:
                Debug.LogError("---------------------------------Video failed to show-------------------------------------");
                break;
        }
    }
}
