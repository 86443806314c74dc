// Stand-in for the Android native plug-in's "rate us" popup. Nothing is shown: the popup's
// title, message and store url are printed.
using System;

public class AndroidRateUsPopUp {
	public static AndroidRateUsPopUp Create( string title, string message, string url ) {
		Console.WriteLine( "Rate-us popup: title \"" + title + "\", message \"" + message + "\", url " + url );
		return new AndroidRateUsPopUp();
	}
}
