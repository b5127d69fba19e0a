using UnityEngine;
using UnityEngine.UI;
#if UNITY_5_3 && !UNITY_5_3_0 && !UNITY_5_3_1
using UnityEngine.SceneManagement;
#endif
using UnityEngine.Advertisements;

using GoogleMobileAds.Api;
using EasyMobile;



public class TsAdsManager : MonoBehaviour
{

	[Header("Google Ad Id's")]
	public string PSUnityID = string.Empty;

	private static string AndroidUnityIDLoc = null;
	private static string IOSUnityIDLoc = null;
	[Space(20)]
	public string GooglePackage = string.Empty;
	private static string GooglePackageLoc = null;
	public AccountName PublisherAccount;
	private static AccountName PublisherAccountLoc;
	[Header("Apple Ad Id's")]
	public string APUnityID = string.Empty;



	public static bool FirstTimeFlag = false;
	public static BannerView banner;

	public static InterstitialAd interstitial;


	void Start()
	{
		if (!FirstTimeFlag)
		{

			
				FirstTimeFlag = true;

				AndroidUnityIDLoc = PSUnityID;
				GooglePackageLoc = GooglePackage;
				PublisherAccountLoc = PublisherAccount;
			    ShowBannerFirstTime();
				InitializeUnityAds ();
			
				Advertising.LoadInterstitialAd(InterstitialAdNetwork.AdMob, AdPlacement.Default); 
				Advertising.LoadInterstitialAd(InterstitialAdNetwork.AudienceNetwork, AdPlacement.Default); 
				         
		

		}
	}

	public void InitializeUnityAds()
	{
		string gameId = AndroidUnityIDLoc;

		if (Advertisement.isSupported)
		{
			Advertisement.Initialize (gameId, false);
		}
		
	}

	public static void ShowUnityAd()
	{
		if (Advertisement.IsReady ("video"))
		{
			Advertisement.Show ("video");
		}
		else
			ShowAdmobInterstitial ();
	}

	#region int
	public static void ShowBannerFirstTime()
	{
		if (!RuntimeManager.IsInitialized())
			RuntimeManager.Init();
		Advertising.ShowBannerAd(BannerAdNetwork.AdMob,BannerAdPosition.Top, BannerAdSize.SmartBanner);
	
	}

	public static void ShowAdmobInterstitial()
	{
		Advertising.ShowInterstitialAd(InterstitialAdNetwork.AdMob, AdPlacement.Default);
		Advertising.LoadInterstitialAd(InterstitialAdNetwork.AdMob, AdPlacement.Default);
				
		
	}
	public static void ShowBanner()
	{
		
			
		Advertising.ShowBannerAd				(
			BannerAdNetwork.AdMob,
			BannerAdPosition.Top, BannerAdSize.SmartBanner);
			
		

	}

	public static void HideBanner()
	{
		Advertising.HideBannerAd (BannerAdNetwork.AdMob, AdPlacement.Default);
	}

	public static void ShowFb()
	{
		Advertising.ShowInterstitialAd (InterstitialAdNetwork.AudienceNetwork, AdPlacement.Default);

	}

	#endregion

	#region Button Funtionality
	public static void RateUs()
	{
		
		if(!GameManager.Instance.b_ExitDialogEnable)
		{
			Application.OpenURL ("market://details?id=" + GooglePackageLoc);
		}
	
	}
	public static void LoadMoreFun()
	{
		Application.OpenURL ("market://search?q=pub:" + PublisherAccountLoc);
	}
		#endregion

}
