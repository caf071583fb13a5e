/*
 * Holds the app's build settings in one asset reached through
 * CMNScriptableObject<ApplicationSetting>.Instance and exposes them as static properties. Version
 * fields are formatted as strings, packed into one integer, or compared with a dotted string. The
 * screen properties first run CheckScreenRatio. It caches a scale factor, a centered viewport rect
 * and a design-space screen size in static fields, and recomputes them when the screen orientation
 * changes. Setup pushes the sleep and frame-rate fields to the engine.
 */
using UnityEngine;
using System.Text;

public class ApplicationSetting : CMNScriptableObject<ApplicationSetting> {
  public string appName                       = "Unityｱﾌﾟﾘ";
  public string companyName                   = "COMPANY";
  public string bundleId                      = "jp.co.example.xxxx";
  public string bundleIdRakuten               = "jp.co.example.rakuten.xxx";
  public int majorVersion                     =   1;
  public int minorVersion                     =   0;
  public int patchVersion                     =   0;
  public int revisionVersion                  =   0;
  /// <summary>
  /// Sent as the app-version request header by HttpRequestManager through MasterVersion, separately
  /// from the dotted version.
  /// </summary>
  public int masterVersion                    =   100;
  public int versionCode                      =   1;
  public string urlFolder                     =   string.Empty;
  public string urliPhoneID                   =   "000000000";
  public string urlAndroidID                  =   "XXX.XXX.XXXXXX";
  public int screenWidth                      =   480;
  public int screenHeight                     =   800;
  /// <summary>
  /// Decides how CheckScreenRatio fits the design size into the screen; only its orientation
  /// mapping is read there.
  /// </summary>
  public RatioKeep screenRatioKeep            =   RatioKeep.None;
  public int targetFps                        =   60;
  public bool useVSync                        =   false;
  public bool neverSleep                      =   false;   
  public string unityVersion                  =   string.Empty;

  public static string AppName { get { return CMNScriptableObject<ApplicationSetting>.Instance.appName; } }
  public static string CompanyName { get { return CMNScriptableObject<ApplicationSetting>.Instance.companyName; } }
  public static string BundleId { get { return CMNScriptableObject<ApplicationSetting>.Instance.bundleId; } }
  
  /// <summary>
  /// Formats as major.minor.patch, e.g. 1.0.0 with the defaults; DevelopmentVersion appends the
  /// revision in parentheses.
  /// </summary>
  public static string Version { get {
    ApplicationSetting setting = CMNScriptableObject<ApplicationSetting>.Instance;
    StringBuilder sb = new StringBuilder();
    sb.Append(setting.majorVersion)   .Append(".");
    sb.Append(setting.minorVersion)   .Append(".");
    sb.Append(setting.patchVersion);
    return sb.ToString();
  } }
  // Version Ex. 1.2.34 → 1,002,034
  public static int VersionValue { get {
    ApplicationSetting setting = CMNScriptableObject<ApplicationSetting>.Instance;
    return (setting.majorVersion * 1000000) + (setting.minorVersion * 1000) + setting.patchVersion;
  } }
  public static string DevelopmentVersion { get {
    ApplicationSetting setting = CMNScriptableObject<ApplicationSetting>.Instance;
    StringBuilder sb = new StringBuilder();
    sb.Append(setting.majorVersion)   .Append(".");
    sb.Append(setting.minorVersion)   .Append(".");
    sb.Append(setting.patchVersion)   .Append("(");
    sb.Append(setting.revisionVersion).Append(")");
    return sb.ToString();
  } }
  public static int VersionCode { get { return CMNScriptableObject<ApplicationSetting>.Instance.versionCode; } }
  /// <summary>
  /// Returns 1 when the argument is newer than this build, -1 when older and 0 when equal, checking
  /// major, then minor, then patch; e.g. "1.2.10" against 1.2.9 gives 1. Fewer than three
  /// dot-separated parts throws IndexOutOfRangeException, a non-numeric part throws
  /// FormatException, and parts after the third are ignored.
  /// </summary>
  public static int VersionCompare(string version) {
    ApplicationSetting setting = CMNScriptableObject<ApplicationSetting>.Instance;
    string[] val = version.Split('.');
    int major = int.Parse(val[0]);
    int minor = int.Parse(val[1]);
    int patch = int.Parse(val[2]);

    if (major > setting.majorVersion) return 1;
    if (major < setting.majorVersion) return -1;
    if (minor > setting.minorVersion) return 1;
    if (minor < setting.minorVersion) return -1;
    if (patch > setting.patchVersion) return 1;
    if (patch < setting.patchVersion) return -1;
    return 0;
  }

  public static int MasterVersion { get {
    ApplicationSetting setting = CMNScriptableObject<ApplicationSetting>.Instance;
    return setting.masterVersion; 
  } }

  public static string UrlFolder { get { return CMNScriptableObject<ApplicationSetting>.Instance.urlFolder; } }
  public static string UrliPhoneID { get { return CMNScriptableObject<ApplicationSetting>.Instance.urliPhoneID; } }
  public static string UrlAndroidID { get { return CMNScriptableObject<ApplicationSetting>.Instance.urlAndroidID; } }

  /// <summary>
  /// Returns 0 when no instance is loaded, rather than reading through it.
  /// </summary>
  public static int ScreenWidth { get { return (CMNScriptableObject<ApplicationSetting>.Instance != null ? CMNScriptableObject<ApplicationSetting>.Instance.screenWidth : 0); } }
  public static int ScreenHeight { get { return (CMNScriptableObject<ApplicationSetting>.Instance != null ? CMNScriptableObject<ApplicationSetting>.Instance.screenHeight : 0); } }
  /// <summary>
  /// The orientation the cached values below were computed for; it starts as Unknown so that the
  /// first access normally computes them.
  /// </summary>
  private static ScreenOrientation checkOrientation = ScreenOrientation.Unknown;
  /// <summary>
  /// Scale from design pixels to screen pixels; under Auto it is the smaller of the width and
  /// height ratios.
  /// </summary>
  private static float screenRaito = 1.0f;
  /// <summary>
  /// Centered viewport in 0–1 screen fractions covering the part of the screen that the scaled
  /// design occupies.
  /// </summary>
  private static Rect screenRatioSize = new Rect (0.0f, 0.0f, 1.0f, 1.0f);
  /// <summary>
  /// Design-space size of the whole screen, at least screenWidth by screenHeight.
  /// </summary>
  private static Vector2 screenActualSize = Vector2.zero;
  /// <summary>
  /// Each of these getters runs CheckScreenRatio first, so the values follow the latest
  /// orientation.
  /// </summary>
  public static float ScreenRatio { get { CMNScriptableObject<ApplicationSetting>.Instance.CheckScreenRatio(); return screenRaito; } }
  public static Rect ScreenRatioSize { get { CMNScriptableObject<ApplicationSetting>.Instance.CheckScreenRatio(); return screenRatioSize; } }
  public static Vector2 ScreenActualSize { get { CMNScriptableObject<ApplicationSetting>.Instance.CheckScreenRatio(); return screenActualSize; } }

  public static int TargetFps { get { return CMNScriptableObject<ApplicationSetting>.Instance.targetFps; } }

  public static string UnityVersion { get { return CMNScriptableObject<ApplicationSetting>.Instance.unityVersion; } }

  public enum RatioKeep {
    None,                             //!< 何もしない
    Solid,                            //!< 幅高さを$screenWidthと$screenHeightを保つ
    SolidVertical,                    //!< $screenWidthを保つ
    SolidHorizontal,                  //!< $screenHeightを保つ
    Liquid,                           //!< アスペクト比を保つ
    LiquidVertical,                   //!< $screenWidthを元にしてアスペクト比を保つ
    LiquidHorizontal,                 //!< $screenHeightを元にしてアスペクト比を保つ
  }
  public enum RatioKeepDesign {
    None,                             //!< 何もしない
    Solid,                            //!< 固定
    Liquid,                           //!< 可変
    Unknown,                          //!< 不明値
  }
  public enum RatioKeepOrientation {
    None,                             //!< 何もしない
    Auto,                             //!< ReferenceResolution.xy合わせて自動設定
    Vertical,                         //!< ReferenceResolution.xを合わせる
    Horizontal,                       //!< ReferenceResolution.yを合わせる
    Unknown,                          //!< 不明値
  }
  /// <summary>
  /// Groups the keep modes into fixed or variable; a value outside the enum gives Unknown.
  /// </summary>
  public static RatioKeepDesign GetRatioKeepDesign(RatioKeep keep) {
    switch (keep) {
      case RatioKeep.None: return RatioKeepDesign.None;
      case RatioKeep.Solid: return RatioKeepDesign.Solid;
      case RatioKeep.SolidVertical: return RatioKeepDesign.Solid;
      case RatioKeep.SolidHorizontal: return RatioKeepDesign.Solid;
      case RatioKeep.Liquid: return RatioKeepDesign.Liquid;
      case RatioKeep.LiquidVertical: return RatioKeepDesign.Liquid;
      case RatioKeep.LiquidHorizontal: return RatioKeepDesign.Liquid;
      default: return RatioKeepDesign.Unknown;
    }
  }
  /// <summary>
  /// Solid and Liquid map to Auto, which lets CheckScreenRatio pick the axis from the screen shape;
  /// the Vertical and Horizontal variants force the axis.
  /// </summary>
  public static RatioKeepOrientation GetRatioKeepOrientation(RatioKeep keep) {
    switch (keep) {
      case RatioKeep.None: return RatioKeepOrientation.None;
      case RatioKeep.Solid: return RatioKeepOrientation.Auto;
      case RatioKeep.SolidVertical: return RatioKeepOrientation.Vertical;
      case RatioKeep.SolidHorizontal: return RatioKeepOrientation.Horizontal;
      case RatioKeep.Liquid: return RatioKeepOrientation.Auto;
      case RatioKeep.LiquidVertical: return RatioKeepOrientation.Vertical;
      case RatioKeep.LiquidHorizontal: return RatioKeepOrientation.Horizontal;
      default: return RatioKeepOrientation.Unknown;
    }
  }

  //!< 画面比をチェックして、変化があれば$screenRaitoと$screenRatioSizeを更新する.
  private void CheckScreenRatio() {
    // Recomputes only when the orientation changes, so a resolution change within the same
    // orientation keeps the earlier values.
    if (checkOrientation != Screen.orientation) {
      float calcRaitoW = (float)(Screen.width) / (float)(screenWidth);
      float calcRaitoH = (float)(Screen.height) / (float)(screenHeight);
      // True when the screen is relatively wider than the design, so height limits the scale; e.g.
      // 1440x1920 against 480x800 gives 3.0 > 2.4.
      bool isVertical = (calcRaitoW > calcRaitoH);
      if (GetRatioKeepOrientation(screenRatioKeep) != RatioKeepOrientation.Auto) {
        isVertical = (GetRatioKeepOrientation(screenRatioKeep) == RatioKeepOrientation.Vertical);
      }
      
      // Reset to full screen so the branch below only has to shrink one axis.
      screenRatioSize.x = 0.0f;
      screenRatioSize.y = 0.0f;
      screenRatioSize.width = 1.0f;
      screenRatioSize.height = 1.0f;

      // With 1440x1920 and 480x800 this branch gives ratio 2.4, width 480*2.4/1440 = 0.8 and x
      // 0.1. The other branch, with 1080x1920, gives ratio 2.25, height 800*2.25/1920 = 0.9375 and
      // y 0.03125.
      if (isVertical) {
        screenRaito = calcRaitoH;
        screenRatioSize.width = (screenWidth * calcRaitoH) / Screen.width;
        screenRatioSize.x = (1.0f - screenRatioSize.width) / 2.0f;
      } else {
        screenRaito = calcRaitoW;
        screenRatioSize.height = (screenHeight * calcRaitoW) / Screen.height;
        screenRatioSize.y = (1.0f - screenRatioSize.height) / 2.0f;
      }

      // Dividing by the fraction stretches the design size to the whole screen: 800/0.9375 ≈
      // 853.3.
      screenActualSize.x = screenWidth / screenRatioSize.width;
      screenActualSize.y = screenHeight / screenRatioSize.height;
      // A forced axis can push the fraction above 1. For example, Vertical on 1080x1920 gives
      // width 1.0667 and a size of 450, so the size is raised back to the design value.
      if (screenActualSize.x < screenWidth) {
        screenActualSize.x = screenWidth;
      }
      if (screenActualSize.y < screenHeight) {
        screenActualSize.y = screenHeight;
      }
      
      // Stored last, once every cached value has been updated.
      checkOrientation = Screen.orientation;
    }
  }

  public static void Setup() {
    ApplicationSetting setting = CMNScriptableObject<ApplicationSetting>.Instance;
    if (setting.neverSleep) {
      Screen.sleepTimeout = SleepTimeout.NeverSleep;
    } else {
      Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    if (setting.useVSync) {
      // With vSync on, -1 leaves timing to vSyncCount. A targetFps of 60 waits for every vertical
      // blank and 30 for every second one. Any other targetFps turns vSync off and the target is
      // not applied.
      Application.targetFrameRate = -1;
      if (setting.targetFps == 60) {
        QualitySettings.vSyncCount = 1;
      } else if (setting.targetFps == 30) {
        QualitySettings.vSyncCount = 2;
      } else {
        QualitySettings.vSyncCount = 0;
      }
    } else {
      // Without vSync, targetFps alone caps the frame rate.
      Application.targetFrameRate = setting.targetFps;
      QualitySettings.vSyncCount = 0;
    }
  }
}
