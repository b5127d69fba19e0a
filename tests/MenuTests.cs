using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
    TsAdsManager Ads()
    {
        TsAdsManager.FirstTimeFlag = false;
        TsAdsManager ads = Add<TsAdsManager>(Go("TsAdsManager"));
        ads.PSUnityID = "1234567";
        ads.GooglePackage = "com.example.school";
        ads.PublisherAccount = AccountName.BrameFen;
        return ads;
    }

    MainScene Menu()
    {
        Go("bgMusic");
        return Add<MainScene>(Go("MainScene"));
    }

    [Fact]
    public void MenuKeepsItsMusicAcrossScenesAndRatesTheGame()
    {
        Ads();
        MainScene menu = Menu();
        Host.Frames(1);
        GameObject music = MainScene.bgMusic;
        SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "MainMenu") menu = Menu(); };
        SceneManager.LoadScene("SchoolSelection");
        Host.Frames(1);
        Assert.True(music != null && GameObject.Find("bgMusic") == music);
        SceneManager.LoadScene("MainMenu");
        Host.Frames(2);
        Assert.True(music == null && MainScene.bgMusic == GameObject.Find("bgMusic"));
        menu.rateUsButton();
        Assert.True(Logged("Application.OpenURL market://details?id=com.example.school"));
        GameManager.Instance.b_ExitDialogEnable = true;
        Host.Log.Clear();
        menu.rateUsButton();
        Assert.Empty(Host.Log);
    }

    ExitPopUp Exit()
    {
        ExitPopUp exit = Add<ExitPopUp>(Go("ExitPopUp"));
        exit.ExitPopBg = Go("ExitPopBg");
        exit.blackTexture = Go("BlackTexture");
        exit.ppPage = Go("PrivacyPolicy");
        exit.ppPage.SetActive(false);
        exit.playOfMainPage = Go("Play");
        exit.buttonAudioSource = sound.effectSource;
        Host.Frames(1);
        return exit;
    }

    [Fact]
    public void EscapeOpensTheExitPopupNoClosesItYesQuits()
    {
        ExitPopUp exit = Exit();
        Host.Key(KeyCode.Escape, true);
        Host.Frames(1);
        Assert.True(exit.ExitPopBg.activeSelf && exit.blackTexture.activeSelf && !exit.playOfMainPage.activeSelf);
        exit.NoButton();
        Assert.True(!exit.ExitPopBg.activeSelf && !exit.blackTexture.activeSelf && exit.playOfMainPage.activeSelf);
        exit.YesButton();
        Assert.True(Logged("Application.Quit"));
    }

    [Fact]
    public void EscapeLeavesThePrivacyPageAlone()
    {
        ExitPopUp exit = Exit();
        exit.ppPage.SetActive(true);
        Host.Key(KeyCode.Escape, true);
        Host.Frames(1);
        Assert.False(exit.ExitPopBg.activeSelf);
    }

    [Fact]
    public void BackKeyLoadsTheNamedScene()
    {
        Add<BackButtonScript>(Go("Back")).goToSceneName = "SchoolSelection";
        Host.Frames(1);
        Host.Key(KeyCode.Escape, true);
        Host.Frames(1);
        Assert.Equal("SchoolSelection", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AdsStartOnceAndServeTheirButtons()
    {
        Ads();
        Host.Frames(1);
        Assert.True(Logged("EasyMobile: AdMob banner shown at Top") && Logged("Unity Ads: initialized with game id 1234567"));
        Assert.True(Logged("EasyMobile: AdMob interstitial loaded") && Logged("EasyMobile: AudienceNetwork interstitial loaded"));
        Host.Log.Clear();
        Add<TsAdsManager>(Go("TsAdsManager"));
        Host.Frames(1);
        Assert.Empty(Host.Log);
        TsAdsManager.ShowUnityAd();
        TsAdsManager.ShowFb();
        TsAdsManager.HideBanner();
        TsAdsManager.ShowBanner();
        TsAdsManager.LoadMoreFun();
        Assert.Equal(new[] { "Unity Ads: video Finished", "EasyMobile: AudienceNetwork interstitial shown", "EasyMobile: AdMob banner hidden",
            "EasyMobile: AdMob banner shown at Top", "Application.OpenURL market://search?q=pub:BrameFen" }, Host.Log);
    }

    [Fact]
    public void UnityAdFallsBackToTheAdmobInterstitialWhenNoVideoIsReady()
    {
        Ads();
        Host.Frames(1);
        Host.Internet = NetworkReachability.NotReachable;
        TsAdsManager.ShowUnityAd();
        Assert.True(Logged("EasyMobile: AdMob interstitial shown") && !Logged("Unity Ads: video Finished"));
    }

    static string Server(string status, bool link)
    {
        string folder = Directory.CreateTempSubdirectory().FullName, ad = Directory.CreateDirectory(Path.Combine(folder, "1")).FullName;
        File.Copy("../../../../stubs/AdServer/ads/1/image.png", Path.Combine(ad, "image.png"));
        File.WriteAllText(Path.Combine(ad, "status.txt"), status);
        if (link) File.WriteAllText(Path.Combine(ad, "link.txt"), "market://details?id=com.example.other");
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        AdServer.Start(folder, port);
        return "127.0.0.1:" + port;
    }

    ShowImage CrossPromotion(string address)
    {
        Add<LoadImage>(Go("LoadImage")).adServerAddress = address;
        GameObject background = Go("AdBackground");
        Add<Image>(background).color = new Color(0, 0, 0, 0);
        ShowImage dialog = Add<ShowImage>(background);
        dialog.imageToDisplay = Go("AdImage", 0, 0, 0, 0, background);
        dialog.imageToDisplay.transform.localPosition = new Vector3(-1111, 0, 0);
        Add<Image>(dialog.imageToDisplay);
        return dialog;
    }

    [Fact]
    public void CrossPromotionDialogComesFromTheAdServer()
    {
        ShowImage dialog = CrossPromotion(Server("true", true));
        GameManager gm = GameManager.Instance;
        Assert.True(Until(() => gm.boolyesno != null && gm.link != null && gm.texture != null && gm.texture.width == 64));
        dialog.showimage();
        Seconds(1);
        Assert.True(dialog.imageToDisplay.transform.localPosition.x == 0 && Time.timeScale == 0);
        Assert.NotNull(dialog.imageToDisplay.GetComponent<Image>().sprite);
        dialog.crossbutton();
        Seconds(1);
        Assert.True(dialog.imageToDisplay.transform.localPosition.x < -11000 && Time.timeScale == 1);
        dialog.showimage();
        Seconds(1);
        dialog.addbutton();
        Assert.True(Time.timeScale == 1 && Logged("Application.OpenURL market://details?id=com.example.other"));
    }

    [Fact]
    public void NoDialogWithoutAllThreeAnswers()
    {
        ShowImage dialog = CrossPromotion(Server("false", false));
        GameManager gm = GameManager.Instance;
        gm.link = "market://details?id=com.example.before";
        Assert.True(Until(() => gm.boolyesno == "false" && gm.texture != null && gm.texture.width == 64 && Logged("Log: HTTP/1.1 404 Not Found")));
        Assert.Equal("market://details?id=com.example.before", gm.link);
        dialog.showimage();
        Seconds(1);
        Assert.True(dialog.imageToDisplay.transform.localPosition.x == -1111 && Time.timeScale == 1);
        Assert.True(Logged("Analytics: Ad is not come / Ad is not come / 1"));
    }

    [Fact]
    public void OfflineTheCrossPromotionAsksNothing()
    {
        Host.Internet = NetworkReachability.NotReachable;
        CrossPromotion(Server("true", true));
        Seconds(1);
        GameManager gm = GameManager.Instance;
        Assert.True(gm.boolyesno == null && gm.link == null && gm.texture == null);
    }
}
