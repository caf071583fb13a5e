using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class SocialPlatformManager {

    public static bool IsSignedIn {
        get {
#if UNITY_EDITOR_WIN || UNITY_EDITOR_OSX
            return false;
#else
            Initialize();
            return Social.localUser.authenticated;
#endif
        }
    }

    public static bool IsAutoSignIn {
        get { return isAutoSignIn; }
        set { isAutoSignIn = value; }
    }

    public static bool IsShowAchievementBanner {
        set {
            Initialize();
        }
    }

#region Methods

    public static void Initialize(bool debugLog = true) {
        if (isInitialized == false) {
            isInitialized = true;
#if UNITY_EDITOR_WIN || UNITY_EDITOR_OSX
#elif UNITY_ANDROID
            PlayGamesPlatform.DebugLogEnabled = debugLog;
            PlayGamesPlatform.Activate();
#elif UNITY_IOS
#endif
        }
    }

    public static void SignIn(Action<bool> callback = null) {
        Initialize();
        
        if (IsSignedIn == true) {
            return;
        }

        Social.localUser.Authenticate((success) => {
            if (callback != null) {
                callback(success);
            }
            if (success == true) {
                IsAutoSignIn = true;
            }
        });
    }

    public static void SignOut() {
        Initialize();

        if (IsSignedIn == false) {
            return;
        }

#if UNITY_EDITOR_WIN || UNITY_EDITOR_OSX
#elif UNITY_ANDROID
        ((PlayGamesPlatform)Social.Active).SignOut();
#elif UNITY_IOS
#endif
    }

    public static void ShowAchievement() {
        Initialize();

        Action func = () => {
#if UNITY_EDITOR_WIN || UNITY_EDITOR_OSX
#else
            Social.ShowAchievementsUI();
#endif
        };

        if (IsSignedIn == true) {
            func();
        } else if (IsAutoSignIn == true) {
            SignIn((success) => {
                if (success == true) {
                    func();
                } else {
                    IsAutoSignIn = false;
                }
            });
        }
    }

    public static void ShowLeaderboard() {
        Initialize();

        Action func = () => {
#if UNITY_EDITOR_WIN || UNITY_EDITOR_OSX
#else
            Social.ShowLeaderboardUI();
#endif
        };

        if (IsSignedIn == true) {
            func();
        } else if (IsAutoSignIn == true) {
            SignIn((success) => {
                if (success == true) {
                    func();
                } else {
                    IsAutoSignIn = false;
                }
            });
        }
    }

    public static void ShowLeaderboard(string leaderboardId, TimeScope timeScope) {
        Initialize();

        Action func = () => {
#if UNITY_EDITOR_WIN || UNITY_EDITOR_OSX
#elif UNITY_ANDROID
            ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(leaderboardId);
#else
#endif
        };

        if (IsSignedIn == true) {
            func();
        } else if (IsAutoSignIn == true) {
            SignIn((success) => {
                if (success == true) {
                    func();
                } else {
                    IsAutoSignIn = false;
                }
            });
        }
    }

    public static void SendAchievement(string achievementId, int progress, Action<bool> callback = null, bool increment = false) {
        Initialize();

        Action func = () => {
            if (increment) {
#if UNITY_EDITOR_WIN || UNITY_EDITOR_OSX
                if (callback != null) {
                    callback(false);
                }
#elif UNITY_ANDROID
                ((PlayGamesPlatform)Social.Active).IncrementAchievement(achievementId, progress, (success) => {
                    if (callback != null) {
                        callback(success);
                    }
                });
#else
                if (callback != null) {
                    callback(false);
                }
#endif
            } else {

#if UNITY_EDITOR_WIN || UNITY_EDITOR_OSX
                if (callback != null) {
                    callback(false);
                }
#else
                Social.ReportProgress(achievementId, progress, (success) => {
                    if (callback != null) {
                        callback(success);
                    }
                });
#endif
            }
        };

        if (IsSignedIn == true) {
            func();
        } else if (IsAutoSignIn == true) {
            SignIn((success) => {
                if (success == true) {
                    func();
                } else {
                    IsAutoSignIn = false;
                    if (callback != null) {
                        callback(false);
                    }
                }
            });
        } else if (callback != null) {
            callback(false);
        }
    }

    public static void SendLeaderboard(string leaderboardId, long score, Action<bool> callback = null) {
        Initialize();

        Action func = () => {
#if UNITY_EDITOR_WIN || UNITY_EDITOR_OSX
            if (callback != null) {
                callback(false);
            }
#else
            Social.ReportScore(score, leaderboardId, (success) => {
                if (callback != null) {
                    callback(success);
                }
            });
#endif
        };

        if (IsSignedIn == true) {
            func();
        } else if (IsAutoSignIn == true) {
            SignIn((success) => {
                if (success == true) {
                    func();
                } else {
                    IsAutoSignIn = false;
                    if (callback != null) {
                        callback(false);
                    }
                }
            });
        } else if (callback != null) {
            callback(false);
        }
    }

    public static void ResetAchievement(Action<bool> callback = null) {
        Initialize();

        Action func = () => {
            if (callback != null) {
                callback(false);
            }
            CMNDebug.LogWarning("現在のプラットフォームでアチーブメントのリセットは実行できません。");
        };

        if (IsSignedIn == true) {
            func();
        } else if (IsAutoSignIn == true) {
            SignIn((success) => {
                if (success == true) {
                    func();
                } else {
                    IsAutoSignIn = false;
                    if (callback != null) {
                        callback(false);
                    }
                }
            });
        } else if (callback != null) {
            callback(false);
        }
    }

#endregion

#region Private

    private static bool isInitialized;
    private static bool isAutoSignIn = true;

#endregion
}
