/*
 * On Android only, hides the system bars through the current activity's decor view over JNI, then
 * records the real display width in the static fields.
 */
using UnityEngine;

/// <summary>
/// Android のシステムUI(ナビゲーションバー・ステータスバー)を隠して画面全体を使う.
/// 隠した後の実画面の幅を記録する(Screen.width との比で表示位置を補正するため).
/// Android 以外では何もしない.
/// </summary>
public class DisableSystemUI
{
	// View.SYSTEM_UI_FLAG_LAYOUT_STABLE | LAYOUT_HIDE_NAVIGATION | LAYOUT_FULLSCREEN | HIDE_NAVIGATION | FULLSCREEN | IMMERSIVE_STICKY
	private const int SYSTEM_UI_FLAGS = 0x100 | 0x200 | 0x400 | 0x2 | 0x4 | 0x1000;

	// システムUIを隠した時に true
	public static bool g_AndroidScreenEnable = false;
	// システムUIを隠した時の実画面の幅(ピクセル)
	public static int g_AndroidScreenWidth = 0;

	/// <summary>
	/// システムUIを隠す
	/// </summary>
	public static void DisableNavUI()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}

		using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
			// The flags are applied to the window's decor view; setSystemUiVisibility takes them
			// as one int.
			activity.Call<AndroidJavaObject>("getWindow").Call<AndroidJavaObject>("getDecorView").Call("setSystemUiVisibility", SYSTEM_UI_FLAGS);

			// 実画面の大きさ
			AndroidJavaObject metrics = new AndroidJavaObject("android.util.DisplayMetrics");
			activity.Call<AndroidJavaObject>("getWindowManager").Call<AndroidJavaObject>("getDefaultDisplay").Call("getRealMetrics", metrics);
			// getRealMetrics counts the whole display, including where the bars were, so this
			// width can differ from Screen.width.
			g_AndroidScreenWidth = metrics.Get<int>("widthPixels");
			g_AndroidScreenEnable = true;
		}
	}
}
