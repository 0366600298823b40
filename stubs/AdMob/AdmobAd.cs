// Stand-in for the AdMob ad plugin: shows no ad, only keeps the banner's and interstitial's state.
using AdmobAdLib;

public class AdmobAd
{
	public enum BannerAdType { SmartBanner }
	public enum AdLayout { BottomLeft }

	static AdmobAd instance;

	public AdBannerState bannerState = AdBannerState.NotLoaded;
	public bool interstitialLoaded;

	public bool BannerShown { get { return bannerState == AdBannerState.Shown; } }

	public static AdmobAd Instance()
	{
		if (instance == null) instance = new AdmobAd();
		return instance;
	}

	public void LoadBannerAd(BannerAdType type, AdLayout layout)
	{
		if (bannerState == AdBannerState.NotLoaded) bannerState = AdBannerState.Hidden;
	}

	public void ShowBannerAd() { bannerState = AdBannerState.Shown; }

	public void HideBannerAd() { bannerState = AdBannerState.Hidden; }

	public void LoadInterstitialAd(bool showWhenLoaded)
	{
		interstitialLoaded = true;
		if (showWhenLoaded) ShowInterstitialAd();
	}

	public void ShowInterstitialAd()
	{
		if (!interstitialLoaded) return;
		interstitialLoaded = false;
	}
}
