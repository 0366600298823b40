// Stand-in for the AdMob plugin's namespace AdmobAdLib: the banner states the ad service keeps.
namespace AdmobAdLib
{
	public enum AdBannerState { NotLoaded, Hidden, Shown }
}
