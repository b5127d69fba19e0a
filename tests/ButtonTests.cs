using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ButtonTests : SceneTest
{
    ScreenFader fader;

    /// <summary>
    /// The test by build index expects Examination, fifth here, at index 4.
    /// </summary>
    public ButtonTests() : base("Main", "SchoolSelection", "DressUp", "LabCleaning", "Examination")
    {
        TsAdsManager.FirstTimeFlag = false;
        Add<TsAdsManager>(Go("TsAdsManager")).PSUnityID = "1234567";
        fader = Add<ScreenFader>(Go("ScreenFader"));
        fader.fadeImage = Add<Image>(fader.gameObject);
        fader.fadeImage.color = new Color(0, 0, 0, 0);
        fader.FadingSpeed = 0.5f;
    }

    /// <summary>
    /// Button and script share one object, so GetComponent&lt;Button&gt; on the returned script
    /// reaches the button to click.
    /// </summary>
    static T NextButton<T>() where T : Component, new()
    {
        GameObject go = Go("Next");
        Add<Button>(go);
        return Add<T>(go);
    }

    [Fact]
    public void NextSceneByNameFadesThenLoadsEvenWhilePaused()
    {
        GoToNextSceneDirect next = NextButton<GoToNextSceneDirect>();
        next.sceneName = "Examination";
        next.showAdmobInterstitial = next.showUnityInterstitial = true;
        next.hit = Add<ParticleSystem>(Go("Hit"));
        Host.Frames(1);
        // Paused after the first frame; the later asserts require the fade and the load to go on
        // at time scale zero.
        Time.timeScale = 0;
        next.GetComponent<Button>().onClick.Invoke();
        // With both interstitial flags set, only the AdMob one is expected.
        Assert.True(next.hit.isPlaying && Logged("EasyMobile: AdMob interstitial shown") && !Logged("Unity Ads: video Finished"));
        // The load must fall between 0.45 s and 0.55 s after the click.
        Seconds(0.45f);
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Seconds(0.1f);
        Assert.Equal("Examination", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void NextSceneByNumberLoadsThatBuildIndex()
    {
        GoToNextSceneScript next = NextButton<GoToNextSceneScript>();
        next.sceneNumber = 4;
        next.showUnityInterstitial = true;
        next.hit = Add<ParticleSystem>(Go("Hit"));
        Host.Frames(1);
        next.GetComponent<Button>().onClick.Invoke();
        Assert.True(Logged("Unity Ads: video Finished"));
        Seconds(0.25f);
        // At 0.25 s the alpha is expected at 0.5, to one decimal place.
        Assert.Equal(0.5f, fader.fadeImage.color.a, 1);
        Seconds(0.3f);
        Assert.Equal("Examination", SceneManager.GetActiveScene().name);
        // Reloading by name makes the scene manager find the index with Array.IndexOf in the build
        // list, which must give 4 again.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        Host.Frames(1);
        Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// Builds a locked level button with its scene script disabled and a RewardedVideo whose icon
    /// is a child object.
    /// </summary>
    RewardedVideo Locked()
    {
        GameObject go = Go("Level3");
        Add<Button>(go).interactable = false;
        GoToNextSceneDirect next = Add<GoToNextSceneDirect>(go);
        next.enabled = false;
        next.sceneName = "LabCleaning";
        next.hit = Add<ParticleSystem>(Go("Hit"));
        RewardedVideo video = Add<RewardedVideo>(go);
        video.videoIcon = Go("VideoIcon", 0, 0, 0, 0, go);
        video.VideoAdPopUp = Go("VideoAdPopUp");
        video.VideoAdPopUp.SetActive(false);
        video.nointernet = Go("NoInternet");
        video.nointernet.SetActive(false);
        video.arrayOfButtonsToHide = new[] { Go("Back") };
        Host.Frames(1);
        return video;
    }

    [Fact]
    public void FinishedVideoUnlocksTheButtonForGood()
    {
        RewardedVideo video = Locked();
        Button button = video.GetComponent<Button>();
        button.onClick.Invoke();
        Assert.True(video.VideoAdPopUp.activeSelf && !video.arrayOfButtonsToHide[0].activeSelf);
        video.OnPressed();
        Host.Frames(2);
        Assert.True(!video.VideoAdPopUp.activeSelf && video.arrayOfButtonsToHide[0].activeSelf);
        // video == null holds once the component is destroyed, as destroyed objects compare equal
        // to null.
        Assert.True(button.interactable && video == null && GameObject.Find("VideoIcon") == null);
        button.onClick.Invoke();
        Assert.False(video.VideoAdPopUp.activeSelf);
        Seconds(0.6f);
        Assert.Equal("LabCleaning", SceneManager.GetActiveScene().name);

        Host.Log.Clear();
        // A new locked button built after the unlock must come up interactable and without its
        // icon.
        Locked();
        Host.Frames(1);
        Assert.True(GameObject.Find("Level3").GetComponent<Button>().interactable && GameObject.Find("VideoIcon") == null);
    }

    [Fact]
    public void SkippedFailedOrMissingVideoLeavesTheButtonLocked()
    {
        RewardedVideo video = Locked();
        foreach (ShowResult result in new[] { ShowResult.Skipped, ShowResult.Failed })
        {
            // Skipped and Failed must each leave the component alive and the button locked.
            Host.AdResult = result;
            video.OnPressed();
            Host.Frames(1);
            Assert.True(video != null && !video.GetComponent<Button>().interactable);
        }
        // Offline, pressing shows the no-internet panel at once; it must be hidden again within
        // 1.1 s.
        Host.Internet = NetworkReachability.NotReachable;
        Host.Frames(1);
        video.OnPressed();
        Assert.True(video.nointernet.activeSelf);
        Seconds(1.1f);
        Assert.False(video.nointernet.activeSelf);
    }
}
