// Stand-in for the maker's SNSManager, the layer over social sharing: a post prints what it would send and succeeds.
using System;

public static class SNSManager
{
	public static void PostTwitter(string message, string url, string imagePath)
	{
		post("Twitter", message, url, imagePath);
	}

	public static void PostFacebook(string message, string url, string imagePath)
	{
		post("Facebook", message, url, imagePath);
	}

	private static void post(string service, string message, string url, string imagePath)
	{
		Console.WriteLine("[" + service + "] " + message + " " + url + " " + imagePath);
	}
}
