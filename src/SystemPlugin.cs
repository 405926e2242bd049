/*
 * Static bridge to native Android helpers: each method builds an AndroidJavaClass for the plugin's
 * Java System class and calls one static method by name. Results come back as returned, except
 * that some string getters map null or empty to string.Empty. Nothing is cached, so every call
 * makes a fresh JNI lookup. The calls depend on the Android runtime and the Java plugin being
 * present.
 */
using UnityEngine;

public class SystemPlugin
{
	public static void SetStatusBarOrientation(){}
	
	public static string CreateUUID()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.weldato.task.System");
		
		string uuid = jc.CallStatic<string>("CreateUUID");
		
		return uuid;	
	}

	public static int getConnectivityStatus(){

		AndroidJavaClass jc = new AndroidJavaClass("com.weldato.task.System");
		
		// The integer status code is passed back without interpretation.
		int status = jc.CallStatic<int>("getConnectivityStatus");
		
		return status;
	}
	
	public static string getPhoneNumber(){
		
		AndroidJavaClass jc = new AndroidJavaClass("com.weldato.task.System");
		
		string phonenumber = jc.CallStatic<string>("getPhoneNumber");
		
		// A null from Java becomes string.Empty, so callers can skip a null check.
		if(string.IsNullOrEmpty(phonenumber))	return string.Empty;
		
		return phonenumber;
	}

	public static void ShowPrimaryBanner()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.weldato.task.System");
		
		int rv = jc.CallStatic<int>("ShowPrimaryBanner");
	}

	/// <summary>
	/// FreeMemory and TotalMemory return the Java long as it is, and its units come from the Java
	/// side.
	/// </summary>
	public static long FreeMemory(){
		AndroidJavaClass jc = new AndroidJavaClass("com.weldato.task.System");
		
		long free = jc.CallStatic<long>("FreeMemory");

		return free;
	}
	
	public static long TotalMemory(){
		
		AndroidJavaClass jc = new AndroidJavaClass("com.weldato.task.System");
		if( jc == null )	return 0;
		long total = jc.CallStatic<long>("TotalMemory");
		
		return total;
	}	
	
	public static void PushAlam(string RegistURL, string GameID, string Platform)
	{
		// UnityPlayer.currentActivity supplies the running Android activity, which is passed
		// first, ahead of the three strings.
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		
		AndroidJavaClass jc2 = new AndroidJavaClass("com.weldato.task.System");
		jc2.CallStatic("PushAlam",currentActivity,RegistURL,GameID,Platform);
		
	}
	
	public static string GetCountyCode()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.weldato.task.System");
		
		string county = jc.CallStatic<string>("GetCountyCode");
		
		if(string.IsNullOrEmpty(county)) return string.Empty;
		
		return county;		
	}

	public static int GetAndroidVersion(){
		
		AndroidJavaClass jc = new AndroidJavaClass("com.weldato.task.System");
		
		int API = jc.CallStatic<int>("GetAndroidVersion");
		
		return API;
	}
	
	public static string GetAndroidDeviceModel()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.weldato.task.System");
		
		string device = jc.CallStatic<string>("GetAndroidDeviceModel");
		
		return device;
	}
	
	public static int OSVersion()
	{
		int os_ver = 0;
		os_ver = GetAndroidVersion();
		return os_ver;
	}

	public static string DeviceModel()
	{
		string device = string.Empty;
		device = GetAndroidDeviceModel();
		return string.Empty;
	}

	public static string UUID()
	{
		string uuid = string.Empty;
		uuid = CreateUUID();
		return uuid;
	}

	public static string GetCurrencyCode(){
		AndroidJavaClass jc = new AndroidJavaClass("com.weldato.task.System");
		
		string currencyCode = jc.CallStatic<string>("GetCurrencyCode");
		
		if(string.IsNullOrEmpty(currencyCode)) return string.Empty;
		
		return currencyCode;	
	}
}
