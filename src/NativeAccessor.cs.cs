/*
 * Static bridge from C# to an Android Java class through Unity's JNI wrappers. Initialize creates
 * the Java class handle on the first call that needs it, and later calls reuse it. Each public
 * member then forwards to a matching static Java method and returns its result. Scheme-based calls
 * given a null or empty name return false or do nothing, without touching Java.
 */
using UnityEngine;
using System;

public class NativeAccessor
{
	#region Setting
	/// <summary>
	/// Null until the first Initialize call; every wrapper below shares it.
	/// </summary>
	private static AndroidJavaClass accessor = null;
	private static void Initialize(){
		if(accessor == null)
		{
			accessor = new AndroidJavaClass("dw.android.plugin.NativeAccessor");
		}
	}
	#endregion


	#region Application Control
	public static bool IsInstalled(string schemeName){
		
		if(!String.IsNullOrEmpty(schemeName))
		{
			Initialize();
			return accessor.CallStatic<bool>("IsInstalled", schemeName);
		}
		return false;
	}

	public static bool LaunchApplication(string schemeName){
		if(!String.IsNullOrEmpty(schemeName))
		{
			Initialize();
			return accessor.CallStatic<bool>("LaunchApplication", schemeName);
		}
		return false;
	}

	public static void OpenStore(string schemeName){
		if(!String.IsNullOrEmpty(schemeName))
		{
			Initialize();
			// The Java method called here is named OpenGooglePlay, and the argument is passed
			// through unchanged.
			accessor.CallStatic("OpenGooglePlay",schemeName);
		}
	}
	#endregion


	#region Application Info Getter Functions
	public static string GetBundleId(){
		Initialize();
		return accessor.CallStatic<string>("GetPackageName");
	}
	public static string GetBundleVersion(){
		Initialize();
		return accessor.CallStatic<string>("GetVersionName");
	}
	/// <summary>
	/// Calls the same Java method as GetBundleId, so both return the package name.
	/// </summary>
	public static string GetScheme(){
		Initialize();
		return accessor.CallStatic<string>("GetPackageName");
	}
	#endregion


	#region Storage Getter Functions
	public static bool IsExternalStorage(){
		Initialize();
		return accessor.CallStatic<bool>("IsExternalStorage");
	}
	public static long GetInternalStorageTotalSize(){
		Initialize();
		return accessor.CallStatic<long>("GetInternalStorageTotalSize");
	}
	public static long GetExternalStorageTotalSize(){
		Initialize();
		return accessor.CallStatic<long>("GetExternalStorageTotalSize");
	}
	public static long GetInternalStorageFreeSize(){
		Initialize();
		return accessor.CallStatic<long>("GetInternalStorageFreeSize");
	}
	public static long GetExternalStorageFreeSize(){
		Initialize();
		return accessor.CallStatic<long>("GetExternalStorageFreeSize");
	}
	public static string GetInternalStoragePath(){
		Initialize();
		return accessor.CallStatic<string>("GetInternalStoragePath");
	}
	public static string GetExternalStoragePath(){
		Initialize();
		return accessor.CallStatic<string>("GetExternalStoragePath");
	}



	#endregion

	#region Vibrator Control Functions
	/// <summary>
	/// The default duration of 0.5 is passed to Java as a float.
	/// </summary>
	public static void PlayVibrate(float duration = 0.5f){
		Initialize();
		accessor.CallStatic("StartVibrate", duration);
	}
	public static void StopVibrate(){
		Initialize();
		accessor.CallStatic("StopVibrate");
	}
	#endregion

	#region Clipboard Setter/Getter
	/// <summary>
	/// Each get and each set crosses into Java; nothing is cached on the C# side.
	/// </summary>
	public static string Clipboard {
		get {
			Initialize();
			return accessor.CallStatic<string>("GetClipboard");
		}
		set {
			Initialize();
			accessor.CallStatic("SetClipboard", value);
		}
	}

	#endregion

	#region Push Notification
	public static void RegisterForRemoteNotifications ()
	{

	}
   #endregion

	#region LogCat Log Getter Function
	public static string GetSystemLog(){
		Initialize();
		return accessor.CallStatic<string>("GetLogCat");
	}
	#endregion

	#region SystemDialog
	public static bool OpenSystemDialog(string targetObjectName,
	                                    string positiveFunctionName,
	                                    string negativeFunctionName,
	                                    string title,
	                                    string message,
	                                    string positiveButtonName,
	                                    string negativeButtonName)
	{
		Initialize();

		// The target object name and both function names are forwarded as-is, along with the
		// dialog's texts and button labels.
		accessor.CallStatic("OpenDialog", targetObjectName,
		                    positiveFunctionName,
		                    negativeFunctionName,
		                    title,
		                    message,
		                    positiveButtonName,
		                    negativeButtonName);
		
		// Returns true unconditionally; the outcome of the Java call is not reported.
		return true;
	}
	#endregion
	
	#region Plugin Commands
	public static int GetMicEnabled()
	{
		// Returns a constant zero without calling Java.
		return 0x0;
	}
	#endregion
}
