/*
 * Manages scene roots for the app. Scene roots are prefabs that are instantiated and replaced at
 * runtime; the one exception is "Title", which is loaded as a Unity level. Static fields hold
 * state across roots: the active scene name and param, the live root object, and a pool of loaded
 * scene prefabs. ChangeScene locks input and starts WaitChangeScene, which waits for close
 * animations and records history. It then hands off to yieldChangeScene on AppSystem, which fades,
 * loads or reuses the prefab, destroys the old root and instantiates the new one. Menus inside a
 * scene are history entries whose param is a boxed SceneParam, and back navigation pops them
 * through ChangeBackHistory.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;

using ElveVia;

/// <summary>
/// アプリケーションシーン
/// </summary>
public class AppScene : ElveVia.SceneBase
{
    /// <summary>
    /// A value type that is boxed into history entries and m_ActiveSceneParam. Changing a copy's id
    /// or backEnable leaves the stored entry unchanged, but every copy shares the same lists
    /// instance.
    /// </summary>
    public struct SceneParam
    {
        public int id;
        /// <summary>
        /// Set to true when ChangeBackHistory re-enters an entry. WaitChangeScene then skips
        /// AddHistory, so going back does not push the target again.
        /// </summary>
        public bool backEnable;
        /// <summary>
        /// Windows opened while this entry is current. AddMenu appends to it, CheckMenuAnimation
        /// waits on it, and CloseMenu closes and empties it.
        /// </summary>
        public List<WindowBase> lists;
        public CtrlParam param;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="_id">メニューID</param>
        /// <param name="_prm">引数</param>
        public SceneParam(int _id, CtrlParam _prm = null)
        {
            id = _id;
            backEnable = false;
            // Each new SceneParam gets its own list, so two entries never share windows unless one
            // struct was copied from the other.
            lists = new List<WindowBase>();
            param = _prm;
        }
    };
	
    /// <summary>
    /// Holds no data itself. It is passed through SceneParam.param and returned by
    /// GetSceneParamCtrl.
    /// </summary>
    public class CtrlParam
    {
        public CtrlParam() { }
    }
	
    // 遷移時引数情報
    protected static string m_ActiveSceneName = string.Empty;
    /// <summary>
    /// Stays empty until the first Awake or transition sets it. Awake treats empty as "this Unity
    /// scene was opened directly".
    /// </summary>
    public static string ActiveSceneName { get { return m_ActiveSceneName; } }

    /// <summary>
    /// Either null or a boxed SceneParam. The getters below unbox it as SceneParam, so any other
    /// type stored here makes them throw InvalidCastException.
    /// </summary>
    protected static System.Object m_ActiveSceneParam = null;
    
    /// <summary>
    /// Read only in Awake. If an OnDirectStart override sets it to a non-empty value, Awake loads
    /// "Startup" instead of setting up this scene.
    /// </summary>
    protected static string m_DirectStartLoadSceneName = string.Empty;
    public static string DirectStartLoadSceneName { get { return m_DirectStartLoadSceneName; } }

    /// <summary>
    /// The pre-check runs first in ChangeScene, and false cancels before input is locked. The
    /// post-check runs after any hold, and false cancels and unlocks. Both are cleared once a
    /// change passes, so they apply to one transition only.
    /// </summary>
    protected System.Func<string, object, bool> m_PreChangeSceneCheckFunc = null;
    protected System.Func<string, object, bool> m_PostChangeSceneCheckFunc = null;

    // privateフィールド
    private bool m_isWaitChangeScene = false;
    /// <summary>
    /// While true, WaitChangeScene unlocks input and polls every frame. This lets a derived scene
    /// hold a requested transition until it clears the flag.
    /// </summary>
    protected bool IsWaitChangeScene
    {
        get { return m_isWaitChangeScene; }
        set { m_isWaitChangeScene = value; }
    }

    /// <summary>
    /// m_SceneChangeEnable is true from ChangeScene until yieldChangeScene finishes or the
    /// post-check rejects the change. m_SceneEnable is false from Awake until AfterStart finishes
    /// its fade-in.
    /// </summary>
    private static bool m_SceneChangeEnable = false;
    private static bool m_SceneEnable = false;
    public static bool IsChangingScene { get { return m_SceneChangeEnable; } }
    public static bool IsScene { get { return m_SceneEnable; } }

    public static float m_ExitTimer;

    protected Camera m_BGCamera = null;
    protected Camera m_Camera2D = null;
    protected Camera m_FrontCamera = null;
    protected Camera m_Camera3D = null;

    protected GameObject m_BGPanel = null;
    protected GameObject m_Panel2D = null;
    protected GameObject m_FrontPanel = null;

    /// <summary>
    /// Looks up the camera by name once and caches it. yieldChangeScene nulls this cache so that
    /// the next call finds the new root's camera.
    /// </summary>
    public override Camera BGCamera()
    {
        if(m_BGCamera == null){
            m_BGCamera = CMNUtil.FindCamera("BG Camera");
        }
        return m_BGCamera;
    }

    public override Camera Camera2D()
    {
        if(m_Camera2D == null){
            m_Camera2D = CMNUtil.FindCamera("UI Camera");
        }
        return m_Camera2D;
    }

    public override Camera FrontCamera()
    {
        if(m_FrontCamera == null){
            m_FrontCamera = CMNUtil.FindCamera("Front Camera");
        }
        return m_FrontCamera;
    }

    public override Camera Camera3D()
    {
        if(m_Camera3D == null){
            m_Camera3D = CMNUtil.FindCamera("3D Camera");
        }
        return m_Camera3D;
    }

    /// <summary>
    /// The panel is searched only when the camera exists. The getter call also fills m_BGCamera, so
    /// the field is safe to use on the same line.
    /// </summary>
    public override GameObject BGPanel()
    {
        if(m_BGPanel == null && BGCamera() != null){
            m_BGPanel = CMNUtil.SearchGroupChild("Panel", m_BGCamera.transform);
        }
        return m_BGPanel;
    }

    public override GameObject Panel2D()
    {
        if(m_Panel2D == null && Camera2D() != null){
            m_Panel2D = CMNUtil.SearchGroupChild("Panel", m_Camera2D.transform);
        }
        return m_Panel2D;
    }

    public override GameObject FrontPanel()
    {
        if(m_FrontPanel == null && FrontCamera() != null){
            m_FrontPanel = CMNUtil.SearchGroupChild("Panel", m_FrontCamera.transform);
        }
        return m_FrontPanel;
    }

    protected GameObject m_FadeObject = null;
    protected DWFade m_Fade = null;
    protected bool m_isFadeing = false;

    // メニューID
    protected int m_MenuId = 0;
    public int MenuId{ get{ return m_MenuId; } }

    /// <summary>
    /// m_LinkPrefab maps a prefab name to the LinkPrefab registered by AwakeLinkPrefab. m_Prefab
    /// caches the GameObject that CreateLinkPrefab built for the same name.
    /// </summary>
    protected Hashtable m_LinkPrefab = new Hashtable();
    protected Hashtable m_Prefab = new Hashtable();

    /// <summary>
    /// Saved event masks, in the child order returned by GetComponentsInChildren. A non-empty list
    /// is what IsLockInput reports as locked.
    /// </summary>
    private List<LayerMask> m_TempEventReceiverMaskList = new List<LayerMask>();

    /// <summary>
    /// Static so it outlives each scene root. It holds the root currently shown, which
    /// yieldChangeScene deactivates, destroys and replaces.
    /// </summary>
    private static GameObject m_ActiveSceneObject = null;
    private static UnityEngine.Object m_ActiveSceneResource = null;
    /// <summary>
    /// Created lazily and keyed by prefab scene name ("Quest_Limited" is stored as "Quest"). It is
    /// flushed whenever a change enters or leaves Battle, Result or Title.
    /// </summary>
    private static Dictionary<string, UnityEngine.Object> m_PoolSceneResource = null;
    /// <summary>
    /// Set only by FirstAwake. If that runs before base Awake, Awake skips creating the
    /// WidgetEngine.
    /// </summary>
    private bool m_MasterScene = false;

    // シーンメニューを開く際に遷移処理を待つフラグ
    private bool m_CloseAnimationEnable = false;

    private CmnSidePanel m_SidePrefab = null;

    // テキストデータ
    protected static TextData m_TextData = null;

    /// <summary>
    /// Unity標準関数Awake
    /// </summary>
    protected override void Awake()
    {
        // An empty name means no transition has run yet. The loaded level becomes the active
        // scene, and a derived scene can redirect startup.
        if(string.IsNullOrEmpty(m_ActiveSceneName)){
            m_ActiveSceneName = Application.loadedLevelName;
            OnDirectStart();

            if(!string.IsNullOrEmpty(m_DirectStartLoadSceneName)){
                // Returns before base.Awake, so none of this object's setup runs when startup is
                // redirected.
                Application.LoadLevel("Startup");
                return;
            }
        }

        base.Awake();

        // Ensures the AppSystem singleton exists, creating it from the named prefab resource when
        // needed.
        CMNBehaviour<AppSystem>.LoadInstance("AppSystem", "Prefabs/Common/CmnAppSystem");

        // The master scene keeps whatever WidgetEngine exists. Other roots reuse a live engine or
        // create one.
        if(!m_MasterScene){
            if(!CMNBehaviour<WidgetEngine>.IsExist){
                CMNBehaviour<WidgetEngine>.CreateInstance("WidgetEngine");
            }else{
                CMNDebug.Log("Recycle WidgetEngine");
            }
        }
        CMNBehaviour<SoundManager>.Instance.Init();

        // Turns off multi-touch on every UICamera under this root.
        UICamera[] cams = this.gameObject.GetComponentsInChildren<UICamera>();
        foreach(UICamera cam in cams){
            cam.allowMultiTouch = false;
        }

        // Fills the caches eagerly with the same names the lazy getters use. The 3D camera is left
        // for Camera3D() to find.
        m_BGCamera = CMNUtil.FindCamera("BG Camera");
        m_Camera2D = CMNUtil.FindCamera("UI Camera");
        m_FrontCamera = CMNUtil.FindCamera("Front Camera");

        if(m_BGCamera != null){
            m_BGPanel = CMNUtil.SearchGroupChild("Panel", m_BGCamera.transform);
        }
        if(m_Camera2D != null){
            m_Panel2D = CMNUtil.SearchGroupChild("Panel", m_Camera2D.transform);
        }
        if(m_FrontCamera != null){
            m_FrontPanel = CMNUtil.SearchGroupChild("Panel", m_FrontCamera.transform);
        }
        
        // Each Awake replaces the global HTTP error handler, so errors go to the most recently
        // awakened scene.
        HttpRequestManager.ErrorResponse = DefaultErrorResponse;

        // The scene is not considered usable until AfterStart completes.
        m_SceneEnable = false;
        if(AppSystem.Instance != null){
            AppSystem.Instance.CreateFade();
            AppSystem.Instance.OpenNowLoading();
        }
    }

    /// <summary>
    /// Unity標準関数Start
    /// </summary>
    protected virtual void Start()
    {
        // Attaches the widget engine to the UI camera's "Panel" child, or to null when there is no
        // UI camera.
        WidgetEngine.Attach(m_Camera2D != null ? m_Camera2D.transform.Find("Panel") : null);
        m_CloseAnimationEnable = false;
        ChangeSideTexture();
    }

    /// <summary>
    /// Unity標準関数Update
    /// </summary>
    public override void Update()
    {
        base.Update();
    }

    protected virtual void OnDirectStart(){}

    /// <summary>
    /// Marks this object as the live scene root and as the master scene.
    /// </summary>
    protected void FirstAwake()
    {
        m_ActiveSceneObject = this.gameObject;
        m_MasterScene = true;
    }

    /// <summary>
    /// Closes the loading screen and fades in (isOut false). It waits for the fade, unlocks input,
    /// waits one frame and then flags the scene as usable.
    /// </summary>
    protected virtual IEnumerator AfterStart()
    {
        if(AppSystem.Instance != null){
            AppSystem.Instance.CloseNowLoading();
        }

        FadeStart();//Out:false

        while(AppSystem.IsFading)yield return 0;

        UnLockInput();

        yield return null;

        m_SceneEnable = true;
    }

    /// <summary>
    /// 操作ロック
    /// </summary>
    public override void LockInput()
    {
        //UICameraにアタッチしているスクリプトを無効に
        UICamera[] cams = this.gameObject.GetComponentsInChildren<UICamera>();
        // A mask of 0 makes the camera receive no events. Calling this again while locked appends
        // zeros after the originals; UnLockInput restores by index from the start, so the
        // originals are what come back.
        if(cams != null){
            foreach(UICamera cam in cams){
                m_TempEventReceiverMaskList.Add(cam.eventReceiverMask);
                cam.eventReceiverMask = 0;
            }
        }
    }

    /// <summary>
    /// 操作ロック解除
    /// </summary>
    public override void UnLockInput()
    {
        // Restores masks by position, which assumes the same child order as at lock time. Cameras
        // beyond the saved count keep their current mask. Example: 2 saved, 3 cameras → the third
        // stays as it is.
        int cnt = 0;
        UICamera[] cams = this.gameObject.GetComponentsInChildren<UICamera>();
        if(cams != null){
            foreach(UICamera cam in cams){
                if(cnt < m_TempEventReceiverMaskList.Count){
                    cam.eventReceiverMask = m_TempEventReceiverMaskList[cnt];
                }
                cnt++;
            }
            m_TempEventReceiverMaskList.Clear();
        }
    }

    /// <summary>
    /// ロック状態取得
    /// </summary>
    public override bool IsLockInput()
    {
        if(m_TempEventReceiverMaskList == null){
            return false;
        }
        // With no UICamera children, LockInput saves nothing, so the scene never reports itself as
        // locked.
        return (m_TempEventReceiverMaskList.Count > 0) ? true : false;
    }

    /// <summary>
    /// フェード作成(レイヤ描画順で最も上のカメラを取得してフェードを作成する)
    /// </summary>
    public void CreateFade()
    {
        if(AppSystem.Instance != null){
            AppSystem.Instance.CreateFade();
        }
    }

    /// <summary>
    /// フェードスタート
    /// </summary>
    public void FadeStart(bool isOut = false)
    {
        // false fades in, as AfterStart does. true fades out, as yieldChangeScene does before a
        // change.
        if(AppSystem.Instance != null){
            AppSystem.Instance.FadeStart(isOut);
        }
        m_isFadeing = true;
    }

    /// <summary>
    /// フェード終了
    /// </summary>
    public void FadeEnd()
    {
        m_isFadeing = false;
    }

    /// <summary>
    /// フェードカラーセット
    /// </summary>
    public void SetFadeColor(Color _color)
    {
        if(AppSystem.Instance != null){
            AppSystem.Instance.SetFadeColor(_color);
        }
    }

    /// <summary>
    /// シーンチェンジ
    /// </summary>
    /// <param name='name'>シーン名.</param>
    public override void ChangeScene(string sceneName, System.Object param = null, bool fadeEnable = true, bool historyEnable = true)
    {
        CMNDebug.Log("ChangeScene: " + sceneName);

        // A rejected change returns here, before any lock, so input is untouched.
        if(m_PreChangeSceneCheckFunc != null){
            if(m_PreChangeSceneCheckFunc(sceneName, param) == false){
                return;
            }
        }

        //シーン遷移中は操作ロックをかける
        LockInput();

        if(AppSystem.Instance != null){
            AppSystem.Instance.StopVoice();
        }

        // The coroutine starts on this scene object; the heavy part is handed to AppSystem later.
        m_SceneChangeEnable = true;
        StartCoroutine(WaitChangeScene(sceneName, param, fadeEnable, historyEnable));
    }
	
    /// <summary>
    /// シーン遷移実行
    /// </summary>
    private IEnumerator WaitChangeScene(string sceneName, System.Object param = null, bool fadeEnable = true, bool historyEnable = true)
    {
        // Input is unlocked during the hold so the scene stays interactive until it releases the
        // flag.
        if(m_isWaitChangeScene){
            UnLockInput();

            while(m_isWaitChangeScene){
                yield return null;
            }
        }

        if(m_PostChangeSceneCheckFunc != null){
            if(m_PostChangeSceneCheckFunc(sceneName, param) == false){
                m_SceneChangeEnable = false;
                UnLockInput();
                yield break;
            }
        }
        // Clears both checks so they do not apply to the next transition.
        m_PostChangeSceneCheckFunc = null;
        m_PreChangeSceneCheckFunc = null;

        //メニューが開いている状態なら
        MenuWidget menuWidget = WidgetEngine.GetWidget<MenuWidget>();
        if(menuWidget != null){
            if(menuWidget.IsOpen){
                menuWidget.Close(false);
            }
        }

        // Locks again because the hold branch above unlocked input.
        LockInput();

        //シーンを閉じるアニメーション待ち
        m_CloseAnimationEnable = true;
        yield return StartCoroutine(WaitAnimation());

        // An empty name reloads the active scene with its last param and adds no history.
        // ChangeBackHistory relies on this when history runs out.
        if(string.IsNullOrEmpty(sceneName)){
            sceneName = m_ActiveSceneName;
            param = m_ActiveSceneParam;
            historyEnable = false;
        }
        if(historyEnable){
            bool addHistoryEnable = true;
            if(param != null){
                // A non-null param must be a boxed SceneParam here, or the unboxing throws
                // InvalidCastException.
                SceneParam prm = (SceneParam)param;
                // backEnable entries come from back navigation and are already in the history.
                if(prm.backEnable){
                    addHistoryEnable = false;
                }
            }
            if(addHistoryEnable){
                AddHistory(sceneName, param, ElveVia.SceneBase.HISTORY_MODE.SCENE_TOP);
            }
        }

        // Runs on AppSystem because yieldChangeScene destroys this scene's object and calls
        // StopAllCoroutines. A coroutine on this object would be cut off part way through.
        AppSystem sys = AppSystem.Instance;
        yield return sys.StartCoroutine(yieldChangeScene(sceneName, param, fadeEnable));
    }
    public IEnumerator yieldChangeScene(string sceneName, System.Object param, bool fadeEnable)
    {
        if(fadeEnable){
            FadeStart(true);
            while(AppSystem.IsFading)yield return 0;
        }

        if(AppSystem.Instance != null){
            yield return StartCoroutine(AppSystem.Instance.OpenNowLoading(sceneName));
        }

        yield return 0;

        // The outgoing name decides below whether the prefab pool is flushed.
        string oldSceneName = m_ActiveSceneName;

        m_ActiveSceneName = sceneName;
        m_ActiveSceneParam = param;

        // Clears the cached cameras so the lazy getters find the new root's cameras.
        m_BGCamera = null;
        m_Camera2D = null;
        m_FrontCamera = null;

        WindowBase.ResetPopup();

        if(CMNBehaviour<WidgetEngine>.IsExist){
            WidgetEngine.Detach();
        }

        // Stops coroutines running on this scene object. When started from WaitChangeScene, this
        // coroutine runs on AppSystem and keeps going.
        StopAllCoroutines();

        CMNResources.ResetLoading();

        //エラーリトライフラグを立てる
        AppSystem.Instance.IsErrorRetry = true;

        ClearCacheTexture();
        // Battle also clears the common texture cache.
        if(sceneName == "Battle"){
            ClearTextureCacheCommon();
        }

        SetSideActive(true);

        // Collects twice with finalizers in between, so objects released by finalizers are freed
        // in the second pass.
        yield return Resources.UnloadUnusedAssets();
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        GC.Collect();

        bool changeSceneEnable = false;
        // Title is loaded as a Unity level further down, so no prefab is used or pooled for it.
        if(sceneName == "Title"){
            changeSceneEnable = true;
            m_ActiveSceneResource = null;
        }

        if(m_PoolSceneResource == null){
            m_PoolSceneResource = new Dictionary<string, UnityEngine.Object>();
        }

        string sceneName_Tmp = null;

        if(changeSceneEnable == false){
            // "Quest_Limited" uses the "Quest" prefab and pool key. The original name is restored
            // before naming the new root.
            if(sceneName == "Quest_Limited"){
                sceneName_Tmp = sceneName;
                sceneName = "Quest";
            }

            // On a pool miss, loads the scene prefab and its "tx_" companion. The companion's
            // result is not kept.
            if(m_PoolSceneResource.ContainsKey(sceneName) == false){
                yield return AppSystem.Instance.StartCoroutine(CMNResources.yieldLoad(AppSystem.Instance, sceneName, typeof(GameObject), (rd)=>{ m_ActiveSceneResource = rd.obj; }));
                yield return AppSystem.Instance.StartCoroutine(CMNResources.yieldLoad(AppSystem.Instance, "tx_" + sceneName, typeof(GameObject), (rd)=>{ }));

                m_PoolSceneResource.Add(sceneName, m_ActiveSceneResource);
            }else{
                m_ActiveSceneResource = m_PoolSceneResource[sceneName];
            }
        }

        // Deactivates the old root before Destroy so it disappears immediately, since Destroy
        // takes effect at the end of the frame.
        if(m_ActiveSceneObject != null){
            m_ActiveSceneObject.SetActive(false);
            Destroy(m_ActiveSceneObject);
        }

        // Entering or leaving Battle, Result or Title unloads every pooled scene except the
        // target. Example: Home→Battle leaves only Battle in the pool; going to Title leaves the
        // pool empty because its resource is null.
        if((sceneName == "Battle" || sceneName == "Result" || sceneName == "Title") ||
           (oldSceneName == "Battle" || oldSceneName == "Result" || oldSceneName == "Title")){
            foreach(KeyValuePair<string, UnityEngine.Object> kv in m_PoolSceneResource){
                if(kv.Key == sceneName){
                    continue;
                }

                CMNResources.Unload(kv.Key);
                CMNResources.Unload("tx_" + kv.Key);
            }

            m_PoolSceneResource.Clear();

            if(m_ActiveSceneResource != null){
                m_PoolSceneResource.Add(sceneName, m_ActiveSceneResource);
            }

            // Passes the target and its "tx_" name to the bulk unload.
            CMNResources.UnloadAllAppoint(true, new string[]{sceneName, "tx_" + sceneName});
        }

        if(sceneName_Tmp != null){
            sceneName = sceneName_Tmp;
        }
        m_ActiveSceneName = sceneName;
        if(m_ActiveSceneResource != null){
            // The new root is named after the requested scene, for example "Quest_Limited" rather
            // than "Quest".
            m_ActiveSceneObject = Instantiate(m_ActiveSceneResource) as GameObject;
            if(m_ActiveSceneObject != null){
                m_ActiveSceneObject.name = sceneName;
            }
        }

        if(m_ActiveSceneObject != null){
            // The new root starts with input locked and stays locked until that scene unlocks it.
            AppScene sys = m_ActiveSceneObject.GetComponent<AppScene>();
            sys.LockInput();
        }

        yield return Resources.UnloadUnusedAssets();
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        GC.Collect();

        // Restores normal time in case the previous scene changed it.
        Time.timeScale = 1.0f;

        if(changeSceneEnable == false){
            
        }else{
            // Only Title takes this path and switches the Unity level by name.
            Destroy(m_ActiveSceneObject);
            Application.LoadLevel(sceneName);
        }

        m_SceneChangeEnable = false;
    }

    /// <summary>
    /// シーンをひとつ前に戻す
    /// </summary>
    public override void ChangeBackScene(bool fadeEnable = true)
    {
        // Ignored while input is locked. DIFF_SCENE goes back to an entry from a different scene.
        if(IsLockInput())return;

        ChangeBackHistory(HISTORY_TYPE.DIFF_SCENE, fadeEnable);
    }

    /// <summary>
    /// 指定の距離で履歴を戻る
    /// </summary>
    public override void ChangeBackHistory(bool fadeEnable = true)
    {
        // Locks before navigating. ChangeBackHistory(type) unlocks again if it has to abort.
        if(IsLockInput())return;

        LockInput();

        ChangeBackHistory(HISTORY_TYPE.SAME_KEEP, fadeEnable);
    }
    public virtual IEnumerator yieldChangeBackHistory(bool fadeEnable = true)
    {
        // Waits for the close animations first, so the m_CloseAnimationEnable guard in
        // ChangeBackHistory is clear by then.
        m_CloseAnimationEnable = true;
        yield return StartCoroutine(WaitAnimation());

        ChangeBackHistory(HISTORY_TYPE.SAME_KEEP, fadeEnable);
    }
    public enum HISTORY_TYPE
    {
        DIFF_SCENE,//別のシーンまで戻る
        SAME_KEEP,//戻る動作限定
        /// <summary>
        /// BEFORE uses the entry left after the current one is removed, without skipping any.
        /// </summary>
        BEFORE,//前のシーンの履歴に戻る
    }
    public void ChangeBackHistory(HISTORY_TYPE type, bool fadeEnable = true)
    {
        // Aborts without changing history if the current or previous entry still has animating
        // windows, or if a close wait is running. Input is unlocked because callers lock before
        // calling.
        SceneBase.HistoryData hist = GetHistory();
        bool checkEnable = CheckMenuAnimation(hist);
        SceneBase.HistoryData hist_old = GetBeforeHistory();
        bool checkEnable2 = CheckMenuAnimation(hist_old);

        if(checkEnable || checkEnable2 || m_CloseAnimationEnable){
            UnLockInput();
            return;
        }

        // Removes the current entry; the entry GetHistory now returns is the target.
        DeleteHistory();//戻る動作であった場合のみ遷移する

        SceneBase.HistoryData tophist;
        tophist = GetHistory();

        switch(type){
        case HISTORY_TYPE.DIFF_SCENE:
            tophist = ChangeBackHistory_DiffScene(tophist);
            break;
        case HISTORY_TYPE.SAME_KEEP:
            // When the target is in the same scene and the removed entry was a menu step, only the
            // menus change. The removed entry's windows are closed and the target's menu id is
            // reopened, with no history and no scene change.
            if(tophist.name == m_ActiveSceneName){
                if(hist.mode == HISTORY_MODE.SCENE){
                    tophist = ChangeBackHistory_DiffScene(tophist);
                }
                else{
                    // A target without a SceneParam reopens menu 0.
                    int topid = 0;
                    AppScene.CtrlParam topparam = null;
                    if(tophist.param != null){
                        SceneParam tophistP = (SceneParam)tophist.param;
                        topid = tophistP.id;
                        topparam = tophistP.param;
                    }
                    if(hist.param != null){
                        CloseMenu((SceneParam)hist.param);
                    }
                    StartCoroutine(yieldOpenMenu(topid, topparam, false, false));
                    return;
                }
            }else{
                //前のシーンと同じシーンへ飛ぼうとしていたらすっとばす
                while(tophist.name == GetBeforeHistory().name){
                    DeleteHistory();
                    tophist = GetHistory();

                    if(string.IsNullOrEmpty(tophist.name)){
                        break;
                    }
                }
            }
            break;
        case HISTORY_TYPE.BEFORE:
            break;
        }

        // Sets backEnable on a copy. The history entry keeps its value, but WaitChangeScene sees
        // true and does not re-add the entry.
        System.Object tophist_param = null;
        if(tophist.param != null){
            SceneParam tophistparam = (SceneParam)tophist.param;
            tophistparam.backEnable = true;
            tophist_param = tophistparam;
        }
        // History is exhausted. With the param cleared, ChangeScene("") reloads the active scene
        // with no param.
        if(string.IsNullOrEmpty(tophist.name)){
            m_ActiveSceneParam = null;
        }
        ChangeScene(tophist.name, tophist_param, fadeEnable, false);
    }

    /// <summary>
    /// Example: with [Home, Quest(1), Quest(2)] and Quest active, ChangeBackHistory removes
    /// Quest(2), and this loop removes Quest(1), returning Home. If the entry below Home is also
    /// Home, the second loop removes one more.
    /// </summary>
    private SceneBase.HistoryData ChangeBackHistory_DiffScene(SceneBase.HistoryData hist)
    {
        //自分と同じシーンは飛ばす
        while(hist.name == m_ActiveSceneName){
            DeleteHistory();
            hist = GetHistory();

            if(string.IsNullOrEmpty(hist.name)){
                break;
            }
        }
        if(!string.IsNullOrEmpty(hist.name)){
            //前のシーンと同じシーンへ飛ぼうとしていたらすっとばす
            while(hist.name == GetBeforeHistory().name){
                DeleteHistory();
                hist = GetHistory();

                if(string.IsNullOrEmpty(hist.name)){
                    break;
                }
            }
        }
        return hist;
    }


    /// <summary>
    /// シーンを管理するオブジェクトを返却(通常はルートにAppSceneを管理するオブジェクトがある)
    /// </summary>
    /// <returns></returns>
    public override Transform GetSceneTransform()
    {
        // Returns the shared live root, which need not be this object.
        return m_ActiveSceneObject.transform;
    }

    protected virtual void AwakeLinkPrefab(LinkPrefab link)
    {
        // A second registration under the same name replaces the first.
        m_LinkPrefab[link.GetPrefabName()] = link;
    }

    /// <summary>
    /// 名前でプレハブを管理するスクリプトを取得する
    /// </summary>
    /// <remarks>
    /// シーン内のメニューを切り替える際にメニューオブジェクトを破棄して再作成したい場合がある。<br/>
    /// その際に必要なコンポーネント、スプライト名の指定、css・textなどのデータファイルを管理する。
    /// </remarks>
    public virtual LinkPrefab GetLinkPrefab(string prefabName)
    {
        // A missing name returns null rather than throwing, because the Hashtable indexer returns
        // null.
        return m_LinkPrefab[prefabName] as LinkPrefab;
    }

    /// <summary>
    /// 名前からメニューを作成
    /// </summary>
    public virtual GameObject CreateLinkPrefab(string prefabName)
    {
        CMNDebug.Log("CreateLinkPrefab " + prefabName);
        // Built once per name and cached. A destroyed cached object compares equal to null, so it
        // is rebuilt. The name must have been registered with AwakeLinkPrefab first.
        GameObject obj = m_Prefab[prefabName] as GameObject;

        if(obj == null){
            LinkPrefab link = m_LinkPrefab[prefabName] as LinkPrefab;
            obj = link.Create();
            m_Prefab[prefabName] = obj;
        }
        return obj;
    }

    private IEnumerator WaitAnimation()
    {
        //シーンが閉じるアニメーション待ち
        PlayAnimationTrigger[] list = this.gameObject.GetComponentsInChildren<PlayAnimationTrigger>();
        while(true){
            bool isPlaying = false;
            if(list != null){
                foreach(PlayAnimationTrigger trigger in list){
                    if(trigger != null){
                        if(trigger.IsPlaying()){
                            isPlaying = true;
                            break;
                        }
                    }
                }
            }

            if(isPlaying == false){
                break;
            }
            yield return null;
        }

        // Then waits for the current entry's windows to finish animating.
        SceneBase.HistoryData hist = GetHistory();
        if(hist.param != null){
            SceneParam prm = (SceneParam)hist.param;
            while(true){
                bool isPlaying = CheckMenuAnimation(prm.lists);
                if(isPlaying == false){
                    break;
                }
                yield return null;
            }
        }    

        // Releasing this flag is what lets ChangeBackHistory run again.
        m_CloseAnimationEnable = false;
    }

    private bool CheckMenuAnimation(List<WindowBase> lists)
    {
        // True as soon as any window in the list reports it is animating.
        foreach(WindowBase wnd in lists){
            if(wnd != null){
                if(wnd.CheckAnimation())return true;
            }
        }
        return false;
    }
    private bool CheckMenuAnimation(SceneBase.HistoryData hist)
    {
        // Entries without a param count as not animating.
        if(hist.param != null){
            SceneParam prm = (SceneParam)hist.param;
            return CheckMenuAnimation(prm.lists);
        }
        return false;
    }

    /// <summary>
    /// メニューをアニメーションを終了してから開く
    /// </summary>
    public virtual IEnumerator yieldOpenMenu(int menuId, CtrlParam ctrlParam, bool historyEnable = true, bool closeEnable = true)
    {
        //シーンを閉じるアニメーション待ち
        m_CloseAnimationEnable = true;
        // Waits for close animations before switching menus. The callers lock input beforehand,
        // and OpenMenu unlocks it.
        yield return StartCoroutine(WaitAnimation());

        OpenMenu(menuId, ctrlParam, historyEnable, closeEnable);
    }

    /// <summary>
    /// １つ前のメニューを開く
    /// </summary>
    public virtual IEnumerator yieldBackMenu()
    {
        //シーンを閉じるアニメーション待ち
        m_CloseAnimationEnable = true;
        yield return StartCoroutine(WaitAnimation());

        // Menu steps go back without a fade.
        ChangeBackHistory(HISTORY_TYPE.SAME_KEEP, fadeEnable: false); ; 
    }


    /// <summary>
    /// メニューをアニメーションを終了してから開く
    /// </summary>
    public virtual void OpenMenuAnimWait(int menuId, CtrlParam ctrlParam, bool historyEnable = true, bool closeEnable = true)
    {
        // Ignored while locked. The lock is released by OpenMenu or by CloseMenu's coroutine.
        if(IsLockInput())return;

        LockInput();

        StartCoroutine(yieldOpenMenu(menuId, ctrlParam, historyEnable, closeEnable));
    }

    /// <summary>
    /// メニューをアニメーションを終了してから開く
    /// </summary>
    public virtual void OpenMenuAnimWait(int menuId, bool historyEnable = true, bool closeEnable = true)
    {
        if(IsLockInput())return;

        LockInput();

        StartCoroutine(yieldOpenMenu(menuId, null, historyEnable, closeEnable));
    }


    /// <summary>
    /// メニューを開く(閉じるアニメーションが再生される場合は履歴に残らない)
    /// </summary>
    public virtual void OpenMenu(int menuId, CtrlParam ctrlParam, bool historyEnable = true, bool closeEnable = true)
    {
        //閉じるならメニューを閉じる
        if(closeEnable){
            // Closing locks input until the windows finish animating. Otherwise input is unlocked
            // now, so it always ends up unlocked.
            SceneBase.HistoryData hist = GetHistory();
            if(hist.param != null){
                SceneParam prm = (SceneParam)hist.param;
                CloseMenu(prm);
            }else{
                UnLockInput();
            }
        }else{
            UnLockInput();
        }

        
        if(historyEnable){
            SceneBase.HISTORY_MODE mode = SceneBase.HISTORY_MODE.MENU;

            SceneBase.HistoryData hist = GetHistory();
            // If the current entry is this scene's own SCENE entry, it is replaced by the menu
            // entry with SCENE mode kept. The first menu then stands in for the scene entry in
            // history.
            if((hist.name == m_ActiveSceneName) && (hist.mode == SceneBase.HISTORY_MODE.SCENE)){
                DeleteHistory();
                mode = ElveVia.SceneBase.HISTORY_MODE.SCENE;
            }

            AddHistory(m_ActiveSceneName, new SceneParam(menuId, ctrlParam), mode);
        }

        m_MenuId = menuId;
    }
    public virtual void OpenMenu(int menuId, bool historyEnable = true, bool closeEnable = true)
    {
        OpenMenu(menuId, null, historyEnable, closeEnable);
    }

    /// <summary>
    /// Sets the id without touching history or windows.
    /// </summary>
    public virtual void OpenMenuId(int menuId)
    {
        m_MenuId = menuId;
    }

    WebViewDialog m_WebView = null;
    public void OpenWebView(string url, string title, Transform parent = null)
    {
        // Created once and reused. parent only matters on the first call.
        if(m_WebView == null){
            m_WebView = AppUtil.CreateWebView(parent != null ? parent : Camera2D().transform);
        }

        if(m_WebView != null){
            m_WebView.SetData(url, title, null);
            // Each open creates a new half-transparent black background.
            m_WebView.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
            m_WebView.Open();
        }
    }

    /// <summary>
    /// 開いたメニューを閉じる
    /// </summary>
    public virtual void CloseMenu(SceneParam prm)
    {
        LockInput();

        // StartCoroutine runs yieldCloseMenu up to its first yield at once, so it copies the list
        // before the windows are closed and the list is cleared.
        StartCoroutine(yieldCloseMenu(prm));

        foreach(WindowBase wnd in prm.lists){
            if(wnd != null){
                wnd.Close(false);
            }
        }
        // The list is shared with the history entry's boxed struct, so that entry's window list is
        // emptied too.
        prm.lists.Clear();
    }

    protected virtual IEnumerator yieldCloseMenu(SceneParam prm)
    {
        List<WindowBase> lists = new List<WindowBase>(prm.lists);

        yield return null;//CloseMenu()から呼ばれると正常な値が取れない時があるので待つ

        while(true){
            bool isPlaying = CheckMenuAnimation(lists);
            if(isPlaying == false){
                break;
            }
            yield return null;
        }

        yield return null;

        // Unlocks only after every closed window has finished animating.
        UnLockInput();
    }

    /// <summary>
    /// メニューを履歴に追加する
    /// </summary>
    public virtual void AddMenu(WindowBase wnd)
    {
        // The window is added to the list held by the boxed entry, since the unboxed copy shares
        // it. This does nothing when the entry has no param.
        ElveVia.SceneBase.HistoryData hist = GetHistory();
        if(hist.param != null){
            SceneParam prm = (SceneParam)hist.param;
            prm.lists.Add(wnd);
        }
    }

    public SceneParam GetMenuSceneParam()
    {
        ElveVia.SceneBase.HistoryData hist = GetHistory();
        if(hist.param != null){
            return (SceneParam)hist.param;
        }
        return new SceneParam(0, null);
    }

    /// <summary>
    /// １つ前のメニューを開く
    /// </summary>
    public virtual void BackMenuAnimWait()
    {
        if(IsLockInput())return;

        LockInput();

        StartCoroutine(yieldBackMenu());
    }

    /// <summary>
    /// １つ前のメニューを開く
    /// </summary>
    public virtual void BackMenu(bool lockEnable = true)
    {
        if(lockEnable && IsLockInput())return;

        ChangeBackHistory(HISTORY_TYPE.SAME_KEEP, fadeEnable: false);
    }

    /// <summary>
    /// 履歴を前に戻す
    /// </summary>
    public void BackHistory()
    {
        DeleteHistory();
    }

    /// <summary>
    /// 指定の履歴を消去する(名前とIDで判定)
    /// </summary>
    /// <returns>The history.</returns>
    /// <param name="name">Name.</param>
    /// <param name="id">Identifier.</param>
    public void DeleteHistory(string name, int id)
    {
        List<SceneBase.HistoryData> items = GetAllHistory();
        for(int n = 0; n < items.Count; n++){
            if(items[n].name == name){
                // An entry with no SceneParam (a scene entered without one) matches no id. Only the
                // first match is removed.
                if(items[n].param is SceneParam && ((SceneParam)items[n].param).id == id){
                    items.RemoveAt(n);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 履歴を持っているか(名前とIDで判定)
    /// </summary>
    /// <returns><c>true</c>, if history was ised, <c>false</c> otherwise.</returns>
    /// <param name="name">Name.</param>
    /// <param name="id">Identifier.</param>
    public bool IsHistory(string name, int id)
    {
        List<SceneBase.HistoryData> items = GetAllHistory();
        for(int n = 0; n < items.Count; n++){
            // Entries without a SceneParam are skipped.
            if(items[n].name == name && items[n].param is SceneParam){
                SceneParam prm = (SceneParam)items[n].param;
                if(prm.id == id){
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// AppSceneにて持つ表示系メニューのIDを取得
    /// </summary>
    public int GetSceneParamMenuId()
    {
        // This is the id the active scene was entered with, not m_MenuId, which OpenMenu updates.
        if(m_ActiveSceneParam != null){
            SceneParam prm = (SceneParam)m_ActiveSceneParam;
            return prm.id;
        }
        return 0;//EMenu.eTop
    }
	
    /// <summary>
    /// AppSceneにて持つ表示系メニューのCtrlParamを取得
    /// </summary>
    public CtrlParam GetSceneParamCtrl()
    {
        if(m_ActiveSceneParam != null){
            SceneParam prm = (SceneParam)m_ActiveSceneParam;
            return prm.param;
        }
        return null;
    }

    public void SetSceneParamCtrl(AppScene.CtrlParam ctrlParam)
    {
        if(m_ActiveSceneParam == null){
            m_ActiveSceneParam = new SceneParam(0, ctrlParam);
        }
        // The struct is modified as a copy and boxed again. Without the reassignment, the stored
        // param would not change.
        SceneParam prm = (SceneParam)m_ActiveSceneParam;
        prm.param = ctrlParam;
        m_ActiveSceneParam = prm;
    }
	
    /// <summary>
    /// AppSceneにて持つ表示系メニューのbackEnableを取得
    /// </summary>
    public bool GetSceneParamBackEnable()
    {
        if(m_ActiveSceneParam != null){
            SceneParam prm = (SceneParam)m_ActiveSceneParam;
            return prm.backEnable;
        }
        return false;
    }
	
    /// <summary>
    /// AppSceneにて持つ表示系メニューのSceneParamを取得
    /// </summary>
    public SceneParam GetSceneParam()
    {
        if(m_ActiveSceneParam != null){
            SceneParam prm = (SceneParam)m_ActiveSceneParam;
            return prm;
        }
        return new SceneParam(0, null);
    }

    public enum EMenu
    {
        eTop = 0,
    }

    /// <summary>
    /// サイドパネルの内容を変更する
    /// </summary>
    public void ChangeSideTexture()
    {
        // Shows the current background texture on the side panel. It stops quietly if the panel,
        // the background object or its UITexture is missing.
        if(m_SidePrefab == null){
            GameObject obj = GameObject.Find("CmnSidePanel");
            if(obj == null)return;
            m_SidePrefab = obj.GetComponent<CmnSidePanel>();
        }
        // The background texture lives under the BG camera's panel; with no BG camera there is none.
        if(BGPanel() == null)return;
        GameObject bgObj = CMNUtil.SearchGroupChild("[Texture]BG", m_BGPanel.transform);
        if(bgObj == null)return;
        UITexture bgTex = bgObj.GetComponent<UITexture>();

        if(m_SidePrefab != null && bgTex != null){
            m_SidePrefab.SetData(bgTex.mainTexture);
        }
    }
    public void SetSideActive(bool enable)
    {
        // Looks up the side panel by name only once; later calls reuse it.
        if(m_SidePrefab == null){
            GameObject obj = GameObject.Find("CmnSidePanel");
            if(obj == null)return;
            m_SidePrefab = obj.GetComponent<CmnSidePanel>();
        }

        if(m_SidePrefab != null){
            m_SidePrefab.gameObject.SetActive(enable);
        }
    }


    /// <summary>
    /// 通信中に待機
    /// </summary>
    /// <returns>The start.</returns>
    public override IEnumerator RequestWait()
    {
        // This class only reads the counter. It is protected so derived scenes can raise and lower
        // it around requests.
        while(m_requestCheck > 0){
            yield return 0;
        }
    }

    /// <summary>
    /// Write-only hook, called just before the error dialog opens.
    /// </summary>
    public Action ErrorRequestFunc { set{ m_ErrorRequestFunc = value; } }
    private Action m_ErrorRequestFunc = null;

    //必要な数を増やす
    protected int m_requestCheck = 0;

    /// <summary>
    /// デフォルトのエラーレスポンス関数
    /// エラー処理を実行前に処理を行う
    /// falseで終了でエラー処理実行
    /// trueで何もせずにreturn
    /// </summary>
    public virtual bool DefaultErrorResponse(HttpMsgPackRequest response, System.Action<HttpMsgPackRequest> callback)
    {
        // Returns true for every failure: either a dialog is shown with the callback attached, or
        // the callback gets the failed response directly.
        if(response.isSuccess)return false;

        if(AppSystem.Instance.IsErrorResponseDialog){
            if(m_ErrorRequestFunc != null){
                m_ErrorRequestFunc();
            }

            AppSystemDialog dialog = AppSystem.Instance.OpenDialog();
            if(dialog != null){
                dialog.SetData(response, callback, null, CloseErrorDialog, OnCkickErrorDialogCloseButton);
            }
        }else{
            callback(response);
        }
        return true;
    }

    protected virtual bool CloseErrorDialog()
    {
        // Hides the dialog's background and returns true.
        AppSystemDialog dialog = AppSystem.Instance.SystemDialog;
        if(dialog != null && dialog.BackGround != null){
            dialog.BackGround.SetActive(false);
        }
        return true;
    }
    protected virtual void OnCkickErrorDialogCloseButton(){}

    //========================================
    // 外部アセットロードまわり
    //========================================
    public void GetWWWFileTexture(string url, UITexture tex, System.Action<UITexture> callback = null)
    {
        // The cache key is the text after the last '/'. Example: "a/b/c.png" → "c.png", so
        // different URLs ending in the same file name share an entry.
        if(string.IsNullOrEmpty(url) || tex == null)return;

        string searchName = string.Empty;
        int fileStartNum = url.LastIndexOf("/");
        if(fileStartNum >= 0){
            searchName = url.Substring(fileStartNum + 1, url.Length - (fileStartNum + 1));
        }else{
            searchName = url;
        }

        Texture2D texData = m_TextureCache.Search(searchName) as Texture2D;
        if(texData == null){
            // On a miss, the coroutine checks the cache again before downloading.
            StartCoroutine(yieldGetWWWFileTexture(url, tex, callback));
        }else{
            SetTexture(tex, texData);
            if(callback != null){
                callback(tex);
            }
        }
    }
    public IEnumerator yieldGetWWWFileTexture(string url, UITexture tex, System.Action<UITexture> callback = null)
    {
        if(string.IsNullOrEmpty(url) || tex == null){
            yield break;
        }

        string searchName = string.Empty;
        int fileStartNum = url.LastIndexOf("/");
        if(fileStartNum >= 0){
            searchName = url.Substring(fileStartNum + 1, url.Length - (fileStartNum + 1));
        }else{
            searchName = url;
        }

        Texture2D texData = m_TextureCache.Search(searchName) as Texture2D;
        if(texData == null){
            WWW www = new WWW(url);
            yield return www;
            // Guards in case the request is not yet done after the first yield. A reported error
            // ends the wait.
            while(!www.isDone && (www.error == null)){
                yield return 1;
            }
            if(!string.IsNullOrEmpty(www.error)){
                CMNDebug.Log("server read error : " + www.error);
                yield break;
            }
            // The texture is named with the cache key.
            texData = www.texture;
            texData.name = searchName;
        }

        SetTexture(tex, texData);
        if(callback != null){
            callback(tex);
        }
    }
}
