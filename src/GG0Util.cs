/*
 * Calls static methods of an Android Java helper class, which the static constructor creates once,
 * to send an email, vibrate and read the screen size. Both screen-size methods make the same two
 * calls and return width then height. This is the global-namespace counterpart of
 * CommonCode.GG0Util, which has no email or vibrate calls.
 */
using UnityEngine;
using System.Runtime.InteropServices;


public class GG0Util
{
    public const string AndroidClassName = "com.evsaza.util.Util";

    public static AndroidJavaClass utilAndroidClass = null;
    static GG0Util()
    {

        utilAndroidClass = new AndroidJavaClass(AndroidClassName);
    }


    public static void sendEmailWithCommonInfo(string address, string additionalInfo)
    {
        // Both strings are passed unchanged as arguments to the Java method.
        utilAndroidClass.CallStatic("sendEmailWithCommonInfo", address, additionalInfo);
    }

	public static void Vibrator(int milliseconds)
    {
        // The duration reaches the Java method as an int count of milliseconds.
        utilAndroidClass.CallStatic("vibrator", milliseconds);
    }
    

	public static Vector2Int GetScreenSize()
    {
        return new Vector2Int(utilAndroidClass.CallStatic<int>("getScreenWidth"),utilAndroidClass.CallStatic<int>("getScreenHeight"));
    }

    public static Vector2Int GetScreenSizeForAdmob()
    {
        return new Vector2Int(utilAndroidClass.CallStatic<int>("getScreenWidth"),utilAndroidClass.CallStatic<int>("getScreenHeight"));
    }

    [DllImport ("__Internal")]
    private static extern int __getScreenHeight();

    [DllImport ("__Internal")]
    private static extern int __getScreenWidth();

	[DllImport ("__Internal")]
	private static extern bool __isiPhoneXScreen();

	[DllImport ("__Internal")]
	private static extern int __getSafeAreaInsetsTop();

	[DllImport ("__Internal")]
	private static extern int __getSafeAreaInsetsBottom();
}
