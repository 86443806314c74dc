// Stand-in for the Android native plug-in's AdMob controller (interstitial ads). No ads are
// shown: each request is printed.
using System;

public class AndroidAdMobController {
	static AndroidAdMobController _instance;

	public static AndroidAdMobController instance {
		get {
			if( _instance == null ) {
				_instance = new AndroidAdMobController();
			}
			return _instance;
		}
	}

	public void Init( string adUnitId ) {
		Console.WriteLine( "AdMob: init, unit id " + adUnitId );
	}

	public void SetInterstisialsUnitID( string adUnitId ) {
		Console.WriteLine( "AdMob: interstitial unit id " + adUnitId );
	}

	public void StartInterstitialAd() {
		Console.WriteLine( "AdMob: interstitial shown" );
	}
}
