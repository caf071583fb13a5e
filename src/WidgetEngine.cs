//----------------------------------------------------
// 画面上に固定で出る扱いのものをまとめておくやつ。
// 注：登録はinitで。
// 立ち位置については、このページを常に親とする形
//----------------------------------------------------
using System;
using ElveVia;
using UnityEngine;

/// <summary>
/// Keeps the screen-wide widgets as children of one object and exposes them through static members
/// that work on the instance held by the CMNBehaviour base.
/// </summary>
public class WidgetEngine : CMNBehaviour<WidgetEngine> {
    /// <summary>
    /// Each field is filled once in Awake and stays null if its prefab fails to load or lacks the
    /// component. Every static member checks for that null before use.
    /// </summary>
    protected AppMenuWidget     m_AppMenuWidget;
    protected CaptionWidget     m_CaptionWidget;
    protected UserInfoWidget    m_UserInfoWidget;
    protected MarqueeWidget     m_MarqueeWidget;
    protected NoticeWidget      m_NoticeWidget;
    protected TeamMenuWidget    m_TeamMenuWidget;
    protected MenuWidget        m_MenuWidget;

    // 最初にシーンに登録しておくものたち(Awake時に呼び出される)
    protected override void Awake() {
        // The base Awake runs first, before any widget is created under this object.
        base.Awake();
        // Loads each widget prefab from "Prefabs/Common/" plus its name, for example
        // "Prefabs/Common/[Widget]Caption", and instantiates it as a child of this object.
        InitWidget<AppMenuWidget>(      ref m_AppMenuWidget     , "[Widget]AppMenu"         );
        InitWidget<CaptionWidget>(      ref m_CaptionWidget     , "[Widget]Caption"         );
        InitWidget<UserInfoWidget>(      ref m_UserInfoWidget    , "[Widget]UserInfo"        );
        InitWidget<MarqueeWidget>(      ref m_MarqueeWidget     , "[Widget]Marquee"         );
        InitWidget<NoticeWidget>(       ref m_NoticeWidget      , "[Widget]Notice"          );
        InitWidget<TeamMenuWidget>(     ref m_TeamMenuWidget    , "[Widget]TeamMenu"        );
        // The MenuWidget field is filled from the "[Widget]HomeMenuLarge" prefab, whose name does
        // not follow its type name.
        InitWidget<MenuWidget>(         ref m_MenuWidget        , "[Widget]HomeMenuLarge"   );
    }

    /// <summary>
    /// Loads only when the field is still null, so a field that already holds a widget is kept. The
    /// new object is deactivated right away, and Setting later decides which widgets get enabled.
    /// If the prefab lacks T, the field stays null but the instantiated object still remains as a
    /// child.
    /// </summary>
    private void InitWidget<T>( ref T widget, string prefabName ) where T : WindowBase { 
        GameObject obj = null;
        if ( widget == null ) {
            UnityEngine.Object prefab = CMNResources.Load( "Prefabs/Common/" + prefabName, null );;
            if ( prefab != null ) {
                obj = CMNUtil.InstantiatePrefub( prefab, prefabName, transform );
            }
            if ( obj != null ) {
                widget = obj.GetComponent<T>();
                obj.SetActive( false );
            }
        }
    }

    /// <summary>
    /// 格納するほうを変更する。リソース再読込とはまったくの別物
    /// </summary>
    public static void Attach(Transform parent) {
        // Moves the widget holder under a new parent without reloading anything. Scale is reset to
        // one and the layer is copied, so the holder is drawn with its new parent.
        if (parent == null) {
            return;
        }

        if (instance != null) {
            instance.transform.parent = parent;
            instance.transform.localScale = Vector3.one;
            instance.gameObject.SetLayer( parent.gameObject.layer );
        }
    }

    public static void Detach() {
        if (instance != null) {
            Transform defParent = null;
            // The fallback parent is looked up by name. If it is not found, the holder goes to the
            // scene root and keeps its current layer.
            GameObject go = GameObject.Find("__CMNBehaviourGlobal");
            if ( go != null ) {
                defParent = go.transform;
            }

            instance.transform.parent = defParent;
            instance.transform.localScale = Vector3.one;
            if ( go != null ) {
                instance.gameObject.SetLayer( go.layer );
            }

            // 各種登録状態を解除する。
            Setting( new Config( false, false, false, false, false, false, SubTutorialManager.EType.None ) );
        }
    }

    // 各種設定を読み込んでいく。
    // 事前にAttachしておくこと。
    public static void Setting( Config config ) {
        // Must run after Attach when placement matters. Each widget is configured separately and
        // skipped when absent.
        if ( instance == null ) {
            return;
        }

        if ( instance.m_CaptionWidget != null ) {
            // 先に設定をいじっておく
            if ( config.caption || config.captionNotBack ) {
                instance.m_CaptionWidget.HomeEnable();
                instance.m_CaptionWidget.Enable();
                instance.m_CaptionWidget.ReturnEnable();
                instance.m_CaptionWidget.SetSubTutorialType( config.subTutorialType, true );
                if ( config.captionNotBack ) {
                    instance.m_CaptionWidget.ReturnDisable();
                }
            }
            else {
                instance.m_CaptionWidget.Disable();
            }
        }

        if ( instance.m_UserInfoWidget != null ) {
            if ( config.userInfo ) {
                // The position is set before Enable, so the widget appears at its configured spot.
                instance.m_UserInfoWidget.SetLocalPosition( config.userInfoPos );
                instance.m_UserInfoWidget.Enable();
            }
            else {
                instance.m_UserInfoWidget.Disable();
            }
        }

        if ( instance.m_AppMenuWidget != null ) {
            if ( config.menu ) {
                instance.m_AppMenuWidget.Enable();
            }
            else {
                instance.m_AppMenuWidget.Disable();
            }
        }

        if ( instance.m_MarqueeWidget != null ) {
            if ( config.marquee ) {
                instance.m_MarqueeWidget.Enable();
            }
            else {
                instance.m_MarqueeWidget.Disable();
            }
        }

        if ( instance.m_TeamMenuWidget != null ) {
            if (config.teamDrawer) {
                instance.m_TeamMenuWidget.Enable();
                // Enabling the drawer always resets it to Normal mode, dropping any mode set
                // earlier.
                instance.m_TeamMenuWidget.SetMode( TeamMenuWidget.EMode.Normal );
            } else {
                instance.m_TeamMenuWidget.Disable();
            }
        }

        if ( instance.m_MenuWidget != null ) {
            // Runs on every Setting call whatever the config, so a menu click handler must be
            // assigned again after each Setting call.
            instance.m_MenuWidget.OnMenuButtonClick = null;
        }
    }


    // 安全安心のなんかアレ
    // 存在するタイプか検索
    public static WindowBase GetWidget( Type t ) {
        // Matches by exact type equality, so a subclass or base type of these widgets returns
        // null.
        if ( t == typeof( AppMenuWidget ) ) {
            return instance.m_AppMenuWidget;
        }

        if ( t == typeof( CaptionWidget ) ) {
            return instance.m_CaptionWidget;
        }

        if ( t == typeof( UserInfoWidget ) ) {
            return instance.m_UserInfoWidget;
        }

        if ( t == typeof( MarqueeWidget ) ) {
            return instance.m_MarqueeWidget;
        }

        if ( t == typeof( NoticeWidget ) ) {
            return instance.m_NoticeWidget;
        }

        if ( t == typeof( TeamMenuWidget ) ) {
            return instance.m_TeamMenuWidget;
        }

        if ( t == typeof( MenuWidget ) ) {
            return instance.m_MenuWidget;
        }

        return null;
    }

    // 安全安心のジェネリックによる取得
    // 存在しないウィジェットだったらnullを返すためnull検査が必要です。
    public static T GetWidget<T>() where T : WindowBase {
        // With no live instance this returns null. Otherwise it picks the field by exact type and
        // casts it, returning null for any type not listed.
        if ( instance == null ) {
            return null;
        }

        if ( typeof( T ) == typeof( AppMenuWidget ) ) {
            return instance.m_AppMenuWidget as T;
        }

        if ( typeof( T ) == typeof( CaptionWidget ) ) {
            return instance.m_CaptionWidget as T;
        }

        if ( typeof( T ) == typeof( UserInfoWidget ) ) {
            return instance.m_UserInfoWidget as T;
        }

        if ( typeof( T ) == typeof( MarqueeWidget ) ) {
            return instance.m_MarqueeWidget as T;
        }

        if ( typeof( T ) == typeof( NoticeWidget ) ) {
            return instance.m_NoticeWidget as T;
        }

        if ( typeof( T ) == typeof( TeamMenuWidget ) ) {
            return instance.m_TeamMenuWidget as T;
        }

        if ( typeof( T ) == typeof( MenuWidget ) ) {
            return instance.m_MenuWidget as T;
        }

        return null;
    }

    // 設定を書いておく
    [Serializable]
    public struct Config {
        public bool caption;            // 上だよ
        public bool captionNotBack;     // 戻るボタンなしのキャプション
        public bool userInfo;           // 左右のボタンたち
        [ShowIfProperty( "userInfo", true )]
        public Vector2 userInfoPos;     // userInfoの位置
        public bool menu;               // 下だよ
        public bool marquee;            // マーキー
        public bool teamDrawer;         // 右端のドロワー
        // 任意のプレハブ
        public GameObject prefab;

        public SubTutorialManager.EType subTutorialType;

        /// <summary>
        /// Sets userInfoPos to a fixed (470, 300) and prefab to null. Callers pass only the seven
        /// flags and the tutorial type.
        /// </summary>
        public Config(bool _caption, bool _captionNotBack, bool _userInfo, bool _menu, bool _marquee, bool _teamDrawer, SubTutorialManager.EType _subTutorialType ) {
            caption = _caption;
            captionNotBack = _captionNotBack;
            userInfo = _userInfo;
            menu = _menu;
            marquee = _marquee;
            teamDrawer = _teamDrawer;
            userInfoPos = new Vector2( 470f, 300f );
            prefab = null;
            subTutorialType = _subTutorialType;
        }
    }
}
