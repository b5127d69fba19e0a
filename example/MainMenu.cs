// The host's part for the game's first scene, the main menu: lays it out as its scene would, runs
// it until the cross-promotion answers are in, opens the dialog and prints what happens.
// Usage: dotnet run --project example -- <ad server address, e.g. 127.0.0.1:8080>
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class MainMenu
{
    /// <summary>
    /// Nothing of the scene's Start or Update runs while it is being built; the first Host.Frames
    /// call below starts every active behaviour added here.
    /// </summary>
    public static void Main(string[] args)
    {
        // Destroys whatever is left and makes MainMenu the only build scene, open and empty, so
        // each object made below belongs to it.
        Host.Reset("MainMenu");
        // Camera.main finds a camera only by the MainCamera tag, so without it Camera.main gives
        // null.
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        AudioSource music = new GameObject("bgMusic").AddComponent<AudioSource>();
        music.clip = new AudioClip { name = "MenuMusic" };
        music.Play();

        SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        sound.effectSource = sound.gameObject.AddComponent<AudioSource>();
        sound.loopSource = new GameObject("Loop").AddComponent<AudioSource>();
        ScreenFader fader = new GameObject("ScreenFader").AddComponent<ScreenFader>();
        fader.fadeImage = fader.gameObject.AddComponent<Image>();
        fader.fadeImage.color = new Color(0, 0, 0, 0);

        TsAdsManager ads = new GameObject("TsAdsManager").AddComponent<TsAdsManager>();
        ads.PSUnityID = "1234567";
        ads.GooglePackage = "com.example.school";
        ads.PublisherAccount = AccountName.JalvaNex;
        new GameObject("MainScene").AddComponent<MainScene>();

        LoadImage loader = new GameObject("LoadImage").AddComponent<LoadImage>();
        // The first command-line argument, if there is one, replaces the loader's address; with
        // none, the address it already holds is kept.
        loader.adServerAddress = args.Length > 0 ? args[0] : loader.adServerAddress;
        GameObject background = new GameObject("AdBackground");
        background.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        ShowImage dialog = background.AddComponent<ShowImage>();
        dialog.imageToDisplay = new GameObject("AdImage");
        // The ad image is a child of the background, so its localPosition, printed at the end, is
        // measured from the background.
        dialog.imageToDisplay.transform.parent = background.transform;
        dialog.imageToDisplay.transform.localPosition = new Vector3(-1111, 0, 0);
        dialog.imageToDisplay.AddComponent<Image>();

        ExitPopUp exit = new GameObject("ExitPopUp").AddComponent<ExitPopUp>();
        exit.ExitPopBg = new GameObject("ExitPopBg");
        exit.blackTexture = new GameObject("BlackTexture");
        exit.ppPage = new GameObject("PrivacyPolicyPage");
        exit.ppPage.SetActive(false);
        // The exit pop-up plays its button sounds through the same source that the sound manager
        // uses for effects.
        exit.buttonAudioSource = sound.effectSource;
        exit.playOfMainPage = new GameObject("Play");

        // Waits for all three answers in GameManager, for at most 600 frames (10 s of unscaled
        // game time at 1/60 s a frame). It sleeps 5 ms of real time after each frame, since
        // Host.Frames itself never waits, and it stops as soon as status, link and texture are all
        // set. Reading Instance also creates the GameManager if nothing has yet.
        for (int i = 0; i < 600 && (GameManager.Instance.boolyesno == null || GameManager.Instance.link == null || GameManager.Instance.texture == null); i++)
        {
            Host.Frames(1);
            Thread.Sleep(5);
        }
        GameManager gm = GameManager.Instance;
        // Any answer still missing after the wait prints as none; the texture prints as width x
        // height.
        Console.WriteLine($"Cross-promotion: status {gm.boolyesno ?? "none"}, link {gm.link ?? "none"}, image {(gm.texture ? gm.texture.width + "x" + gm.texture.height : "none")}");

        dialog.showimage();
        // Runs 120 frames, 2 s of unscaled time, before reading where the dialog's image stands
        // and what the time scale is.
        Host.Frames(120);
        Console.WriteLine($"Dialog at x {dialog.imageToDisplay.transform.localPosition.x:F0}, time scale {Time.timeScale}");
        // The cross gets the same 120 frames, so the two printed lines compare the state after
        // opening the dialog and after closing it.
        dialog.crossbutton();
        Host.Frames(120);
        Console.WriteLine($"Dialog at x {dialog.imageToDisplay.transform.localPosition.x:F0} after the cross, time scale {Time.timeScale}");
    }
}
