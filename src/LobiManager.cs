/*
 * Wraps the Lobi recording and community SDK bridges behind static calls for the game. The saved
 * recording flag, reloaded from user save data on each check, gates most recording calls, not the
 * in-memory field. Volumes and the wipe mode are held in static fields and reach the SDK only when
 * RecStart runs, so set them before starting. Community launching opens an app deep link for the
 * platform and falls back to the web page. Sign-up and rename check the name and the network
 * before handing off to the core API bridge.
 */
using UnityEngine;

public static class LobiManager
{
    /// <summary>
    /// Cached copy of the saved recording flag; RecEnable and RecDisable change only this field,
    /// and the next GetRecEnable or RecStart replaces it with the saved value.
    /// </summary>
    private static bool m_RecEnable = false;
    private static bool m_MicOn = false;
    private static bool m_WipeOn = false;
    /// <summary>
    /// Passed unchanged to the SDK at RecStart; the default of 1.0 applies until a setter is
    /// called, and no range is enforced here.
    /// </summary>
    private static float m_MicVolume = 1.0f;
    private static float m_GameVolume = 1.0f;
    /// <summary>
    /// Last message written by SetMessage or DismissingPostVideoViewCallback; whichever runs later
    /// wins.
    /// </summary>
    private static string m_Callback = string.Empty;

    /// <summary>
    /// ゲームオブッジェクトの名前とコールバックを登録する。
    /// </summary>
    public static void StartSet(string _gameObejectName, string _callback)
    {
        // The object and method names are passed to the SDK as given; nothing here checks that
        // they exist.
        Kayac.Lobi.SDK.LobiRecBridge.RegisterDismissingPostVideoViewNotification(_gameObejectName, _callback);
    }

    /// <summary>
    /// メッセージの取得用とかなんとか
    /// </summary>
    public static void SetMessage(string _message)
    {
        m_Callback = _message;
    }

    /// <summary>
    /// DismissingPostVideoViewCallback
    /// </summary>
    public static void DismissingPostVideoViewCallback(string _message)
    {
        m_Callback = _message;
        CMNDebug.Log("m_Callback = " + m_Callback);
    }

    /// <summary>
    /// 使用しているデバイスがこのSDKを採用していればtrueを返す。
    /// </summary>
    public static bool RecSupportGet()
    {
        return Kayac.Lobi.SDK.LobiRecBridge.IsSupported();
    }

    /// <summary>
    /// 録画をするかを取得
    /// </summary>
    public static bool GetRecEnable()
    {
        // Reloads from storage on every call, so the mosaic and post methods that use this always
        // see the currently saved flag.
        SaveDataAccessor<SDUserData>.Load();
        m_RecEnable = SaveDataAccessor<SDUserData>.Data.user.recording;
        return m_RecEnable;
    }

    /// <summary>
    /// 録画許可
    /// </summary>
    public static void RecEnable()
    {
        m_RecEnable = true;
    }

    /// <summary>
    /// 録画不許可
    /// </summary>
    public static void RecDisable()
    {
        m_RecEnable = false;
    }

    /// <summary>
    /// Only RecStart reads this, so the setters below take effect at the next recording start; a
    /// wipe enabled in save data replaces None or Icon with InCamera.
    /// </summary>
    private static Kayac.Lobi.SDK.LobiRecBridge.LiveWipeStatus m_WipeMode = Kayac.Lobi.SDK.LobiRecBridge.LiveWipeStatus.None;

    public static void WipeDisable()
    {
        m_WipeMode = Kayac.Lobi.SDK.LobiRecBridge.LiveWipeStatus.None;
    }

    public static void WipeCameraSet()
    {
        m_WipeMode = Kayac.Lobi.SDK.LobiRecBridge.LiveWipeStatus.InCamera;
    }

    public static void WipeIconSet()
    {
        m_WipeMode = Kayac.Lobi.SDK.LobiRecBridge.LiveWipeStatus.Icon;
    }


    public static void MicVolumeSet(float _volume)
    {
        m_MicVolume = _volume;
    }

    public static void GameVolumeSet(float _volume)
    {
        m_GameVolume = _volume;
    }

    /// <summary>
    /// 録画の開始
    /// </summary>
    public static void RecStart()
    {
        // All three flags come fresh from the save data, so changes made in settings apply at the
        // next start.
        SaveDataAccessor<SDUserData>.Load();
        m_RecEnable = SaveDataAccessor<SDUserData>.Data.user.recording;
        m_MicOn = SaveDataAccessor<SDUserData>.Data.user.mic;
        m_WipeOn = SaveDataAccessor<SDUserData>.Data.user.userPhot;

        // When recording is off, nothing is sent to the SDK and the volume and wipe values stay
        // pending.
        if (SaveDataAccessor<SDUserData>.Data.user.recording == false)
        {
            return;
        }

        Kayac.Lobi.SDK.LobiRecBridge.SetMicEnable(m_MicOn);
        Kayac.Lobi.SDK.LobiRecBridge.SetMicVolume(m_MicVolume);
        Kayac.Lobi.SDK.LobiRecBridge.SetGameSoundVolume(m_GameVolume);

        // InCamera stays in the field after this call until WipeDisable or WipeIconSet changes it;
        // with the saved wipe flag off, the mode left by the setters is used.
        if (m_WipeOn == true) { m_WipeMode = Kayac.Lobi.SDK.LobiRecBridge.LiveWipeStatus.InCamera; }
        Kayac.Lobi.SDK.LobiRecBridge.SetLiveWipeStatus(m_WipeMode);
        // Position, size and capture rate are fixed values; spoiler prevention is reset so each
        // recording starts unmasked.
        Kayac.Lobi.SDK.LobiRecBridge.SetWipePositionX(-470);
        Kayac.Lobi.SDK.LobiRecBridge.SetWipePositionY(200);
        Kayac.Lobi.SDK.LobiRecBridge.SetWipeSquareSize(100);
        Kayac.Lobi.SDK.LobiRecBridge.SetHideFaceOnPreview(m_WipeOn);
        Kayac.Lobi.SDK.LobiRecBridge.SetPreventSpoiler(false);
        Kayac.Lobi.SDK.LobiRecBridge.SetCapturePerFrame(2);

        Kayac.Lobi.SDK.LobiRecBridge.StartCapturing();
    }

    /// <summary>
    /// 録画の一時停止
    /// </summary>
    public static void RecPause()
    {
    }

    /// <summary>
    /// 録画終了
    /// </summary>
    public static void RecStop()
    {
        // GetRecEnable reloads the saved data; capture still in progress is stopped even if
        // recording was turned off meanwhile.
        if (!GetRecEnable() && !IsRecording()) return;
        Kayac.Lobi.SDK.LobiRecBridge.StopCapturing();
    }

    /// <summary>
    /// 録画中かどうかを取得する
    /// </summary>
    /// <returns>　bool　</returns>
    public static bool IsRecording()
    {
        return Kayac.Lobi.SDK.LobiRecBridge.IsCapturing();
    }

    /// <summary>
    /// モザイク開始
    /// </summary>
    public static void RecMosaicStart()
    {
        // Mosaic toggles are skipped when the saved recording flag is off, even if capture is
        // running.
        if (!GetRecEnable()) return;
        Kayac.Lobi.SDK.LobiRecBridge.SetPreventSpoiler(true);
    }

    /// <summary>
    /// モザイク中止
    /// </summary>
    public static void RecMosaicStop()
    {
        if (!GetRecEnable()) return;
        Kayac.Lobi.SDK.LobiRecBridge.SetPreventSpoiler(false);
    }

    /// <summary>
    /// 投稿
    /// </summary>
    public static void RecPresentLobiPost(string _title, string _comment, long _score, string _category, string _metaJson)
    {
        if (!GetRecEnable()) return;
        Kayac.Lobi.SDK.LobiRecBridge.PresentLobiPost(_title, _comment, _score, _category, _metaJson);
    }

    /// <summary>
    /// ｖｉｅｗ－ｗｉｎｄｏｗ表示
    /// </summary>
    public static void RecPresentLobiPlay()
    {
        // Unlike posting, this is not gated on the recording flag.
        Kayac.Lobi.SDK.LobiRecBridge.PresentLobiPlay();
    }


    // コミュニティ起動関連 ---------------------------------------------
    public static void OpenOfficialCommunity(string gameId, string backScheme)
    {
        // iOS devices take the iOS path; every other platform takes the Android path.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            OpenOfficialCommunity_iOS(gameId, backScheme);
            return;
        }
        OpenOfficialCommunity_android(gameId, backScheme);
    }

    // Android
    private static void OpenOfficialCommunity_android(string gameId, string backScheme)
    {
        // Both strings insert gameId and backScheme as given; the web address is the fallback when
        // the app cannot be found.
        string serverUri = string.Format("https://web.lobi.co/game/{0}?backScheme={1}", gameId, backScheme);
        string appUri = string.Format("lobi://game_community?gameId={0}&backScheme={1}", gameId, backScheme);

        using (var up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (var pManger = currentActivity.Call<AndroidJavaObject>("getPackageManager"))
                {
                    AndroidJavaObject intent = null;
                    try
                    {
                        // The launch intent only tests whether the Lobi app is installed; it is
                        // null when the package is absent, and a swallowed exception also leaves
                        // it null, so both cases lead to the browser.
                        intent = pManger.Call<AndroidJavaObject>("getLaunchIntentForPackage", "com.kayac.nakamap");
                    }
                    catch
                    {
                    }

                    if (intent == null)
                    {
                        // Lobiアプリが見つからない(未インストール)ときはブラウザ経由でLobiを入手する
                        Application.OpenURL(serverUri);
                    }
                    else
                    {
                        // The probe intent is released at once; a separate VIEW intent carrying
                        // the deep link opens the community screen.
                        intent.Dispose();

                        using (var intentANDROID = new AndroidJavaObject("android.content.Intent"))
                        {
                            using (var uriCls = new AndroidJavaClass("android.net.Uri"))
                            {
                                intentANDROID.Call<AndroidJavaObject>("setAction", "android.intent.action.VIEW");
                                intentANDROID.Call<AndroidJavaObject>("setData", uriCls.CallStatic<AndroidJavaObject>("parse", appUri));
                                currentActivity.Call("startActivity", intentANDROID);
                            }
                        }
                    }
                }
            }
        }
    }

    // iOS
    private static void OpenOfficialCommunity_iOS(string gameId, string backScheme)
    {
		string serverUri = string.Format("https://web.lobi.co/game/{0}?backScheme={1}", gameId, backScheme);
        string appUri = string.Format("lobi://game_community?gameId={0}&backScheme={1}", gameId, backScheme);
        
		// When the app link cannot be launched, the web page opens instead.
		if(!NativeAccessor.LaunchApplication(appUri))
		{
			Application.OpenURL(serverUri);
		}
    }

    #region サインアップ
    /// <summary>
    /// サインアップ可能チェック。
    /// ネットワークの接続チェックと入力の空チェックを行う。
    /// </summary>
    public static bool CanSignUp(string _userName)
    {
        // A null or empty name fails, but a name made only of spaces passes.
        if (string.IsNullOrEmpty(_userName))
        {
            // 空
            return false;
        }

        // Any reachability other than NotReachable, such as a carrier or local network, counts as
        // connected.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // ネットワークに繋がっていない
            CMNDebug.Log("ネットワークに繋がっていない");
            return false;
        }

        return true;
    }

    /// <summary>
    /// サインアップを行う
    /// </summary>
    public static void SighUp(string _gameObejectName, string _callback, string _userName)
    {
        if (!CanSignUp(_userName))
        {
            return;
        }

        // The result is left to the SDK and the given object and callback names; when the checks
        // fail, the method returns with no notice to the caller.
        Kayac.Lobi.SDK.LobiCoreAPIBridge.SignupWithBaseName(_gameObejectName, _callback, _userName);    // サインアップ
    }

    private static void SignupWithBaseNameCallback(string message)
    {
    }

    /// <summary>
    /// ユーザー名更新
    /// </summary>
    /// <param name="_userName">ユーザー名</param>
    public static void ChangeName(string _gameObejectName, string _callback, string _userName)
    {
        // Renaming reuses the sign-up checks, so the same empty-name and offline rules apply.
        if (!CanSignUp(_userName))
        {
            return;
        }

        // 更新
        Kayac.Lobi.SDK.LobiCoreAPIBridge.UpdateUserName(_gameObejectName, _callback, _userName);
    }

    private static void ChangeNameCallback(string message)
    {
    }
    #endregion サインアップ

}
