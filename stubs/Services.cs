// Stand-ins for the ad service (GBNHZshow) and the analytics service (LANRIDORFlurry): they print what
// they were asked to do. They never take or report payment.
using System;

public class GBNHZshow
{
	static GBNHZshow instance;
	public static GBNHZshow Instance { get { return instance ?? (instance = new GBNHZshow()); } }

	public void Show() { Console.WriteLine("[ad] interstitial"); }
	public void ShowNow() { Console.WriteLine("[ad] interstitial, at once"); }
}

public class LANRIDORFlurry
{
	static LANRIDORFlurry instance;
	public static LANRIDORFlurry Instance { get { return instance ?? (instance = new LANRIDORFlurry()); } }

	public void pSetEventKeyVal(string key, string value) { Console.WriteLine("[analytics] " + key + ": " + value); }
}
