/*
 * Drives the single-mode map screen: it builds a 3D map of area objects linked by lines, with a 2D
 * status marker per area, moves the aim camera between a whole-map view and one area, and runs the
 * event buttons and a map picker. yieldCreateWorld must run before SetData, which binds server
 * data to the built objects and may start the NEW reveal coroutine. Clicks set camera start and
 * end values that Update blends each frame, while m_AreaMode records the phase. Map and world
 * switches fade out, rebuild through CreateMap and fade back in; selection handlers fill the
 * shared control parameter before opening the next menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ElveVia;
using Cosmicball;

/// <summary>
/// A window built on AppWindowBase; Awake calls the base first, and the base's IsOpen gates area
/// clicks and area camera moves.
/// </summary>
public class SingleModeAreaController : AppWindowBase {

	/// <summary>
	/// Number of area slots each map adds to area numbering: every map after the first offsets its
	/// area numbers by (mapId - 1) * 8.
	/// </summary>
	private const int MAX_PLANET = 8;
	/// <summary>
	/// Map ids above this value are reduced by it before the area offset is computed, so map 103
	/// numbers its areas like map 3.
	/// </summary>
	private const int TECHNICAL_MAP_ID = 100;
	/// <summary>
	/// Area ids above this value make SetInfoData format the name label with
	/// Number(TECHNICAL_AREA_ID) as well as Number(0).
	/// </summary>
	private const int TECHNICAL_AREA_ID = 1000;

	//---------------------------------
	// inspector
	//---------------------------------
	[DisplayName("ListItemAdapter")][SerializeField] private ListItemAdapter m_Adapter;   
	[DisplayName("曜日限定イベント親")][SerializeField] private GameObject m_ParentDayOfWeekEvent;
	[DisplayName("曜日限定イベントテキスト")][SerializeField] private CMNUILabel m_LabelDayOfWeekEvent;
	[DisplayName("ゲリライベント親")][SerializeField] private GameObject m_ParentGuerrillaEvent;
	[DisplayName("ゲリライベントテキスト")][SerializeField] private CMNUILabel m_LabelGuerrillaEvent;
	[DisplayName("大規模イベント親")][SerializeField] private GameObject m_ParentEvent;
	[DisplayName("大規模イベントテキスト")][SerializeField] private CMNUILabel m_LabelEvent;
	[DisplayName("その他イベント親")][SerializeField] private GameObject m_ParentEtcEvent;
	[BeginGroup("エリア詳細")][DisplayName("エリア詳細親")][SerializeField] private GameObject m_ParentAreaInfo;
	[DisplayName("エリア詳細時ボタン親")][SerializeField] private GameObject m_ParentButtonAreaInfo;
	[DisplayName("エリア名")][SerializeField] private CMNUILabel m_AreaNameLabel;	
	[DisplayName("エリア詳細")][SerializeField] private CMNUILabel m_AreaInfoLabel;
	/// <summary>
	/// Status marker inside the area detail panel; SetInfoData sets it from the selected area.
	/// </summary>
	[EndGroup][DisplayName("エリア詳細のNewComplate")][SerializeField] private SingleModeAreaNewComplate m_AreaInfoNewComplate;
	/// <summary>
	/// These three curves are evaluated in Update with move progress 0..1, and each maps progress
	/// to its own blend factor for camera position, look target and field of view.
	/// </summary>
	[DisplayName("カメラスケールカーブ")][SerializeField] private AnimationCurve m_CameraCurve;
	[DisplayName("カメラターゲット先速度カーブ")][SerializeField] private AnimationCurve m_TargetCurve;
	[EndGroup][DisplayName("カメラFovスケールカーブ")][SerializeField] private AnimationCurve m_FovCurve;
	/// <summary>
	/// Waits of the NEW reveal coroutine, in seconds, applied in this order: start, line (only when
	/// a line animated), NEW label, the camera move itself (m_AreaMoveTime), then area.
	/// </summary>
	[BeginGroup("NEW時")][DisplayName("NEW時の開始待ち時間")][SerializeField] private float m_WaitTime_Start = 1f;
	[DisplayName("NEW時のライン待ち時間")][SerializeField] private float m_WaitTime_Line = 0.5f;
	[EndGroup][DisplayName("NEW時のエリア待ち時間")][SerializeField] private float m_WaitTime_Area = 2f;
	[DisplayName("NEW時のNEWラベル表示待ち時間")][SerializeField] private float m_WaitTime_NewLabel = 0f;

	[BeginGroup("エリア移動")]
	[SerializeField, DisplayName("エリア移動時間")] private float m_AreaMoveTime = 1f;
	/// <summary>
	/// World-view pose, used as the end of MoveCamera_World and applied directly by CameraInit.
	/// </summary>
	[DisplayName("ワールド表示時の画角")][SerializeField] private float m_WorldFov = 30.654f;
	[DisplayName("ワールド表示時のカメラの位置")][SerializeField] private Vector3 m_WorldPos = new Vector3(0, 21.855f, 50.246f);
	[DisplayName("ワールド表示時のカメラのターゲット位置")][SerializeField] private Vector3 m_WorldTargetPos = new Vector3(0, 0, 0);
	/// <summary>
	/// Area-view pose: the camera sits m_AreaDist along the local z of the area's aim point (or of
	/// the area's parent when there is none), with FOV narrowed to this value.
	/// </summary>
	[DisplayName("詳細表示時の画角")][SerializeField] private float m_AreaFov = 12.857f;
	[DisplayName("詳細表示時のカメラの距離")][SerializeField] private float m_AreaDist = 37.95f;

	[BeginGroup("マップ切り替え用のもの")]
	[DisplayName("切り替え用のメニュー")][SerializeField] private Transform m_MapChangeMenu = null;
	/// <summary>
	/// Local position of the picker when closed; UpdateMapChange slides the menu between this and
	/// Vector3.zero.
	/// </summary>
	[DisplayName("マップ切り替えのメニューを引っ込ませる位置")][SerializeField] private Vector3 m_MapMenuClosePos;
	[DisplayName("マップ切り替えのリストアダプタ")][SerializeField] private ListItemAdapter m_AdapterMapChange;
	[DisplayName("マップ切り替えのスクロールボタン")][SerializeField] private ScrollButton m_ScrollBtnMapChange;
	/// <summary>
	/// Width of one picker page for the arrow handlers; their scroll targets snap to multiples of
	/// it.
	/// </summary>
	[DisplayName("切り替えスクロールの幅")][SerializeField] private float m_MapScrollWidth = 230f;
	/// <summary>
	/// Backdrop behind the open picker; its renderer and collider are enabled in every status but
	/// Closed, and its alpha ramps up to 0.7.
	/// </summary>
	[EndGroup][DisplayName("マップ切り替え時の背景板")][SerializeField] private UISprite m_MapChangeBg;

	//---------------------------------
	// データ
	//---------------------------------
	private SingleModeScene.SingleModeSeverData m_ServerData;
	/// <summary>
	/// Selection state shared with the scene; the click handlers write map, area, stage, schedule
	/// type and event id here before opening the next menu.
	/// </summary>
	private SingleModeScene.SingleModeCtrlParam m_CtrlParam;
	private WorldData			m_World;
	private MapData				m_Map;
	private DWAimCamera			m_AimCamera;
	/// <summary>
	/// The three event arrays are filled by SetDataInfo only when the server sends entries; the
	/// click handlers use their first element.
	/// </summary>
	private AreaData[]			m_EventWeekday;		//! 曜日限定
	private AreaData[]			m_EventGuerrilla;	//! ゲリラ
	private AreaDataEvent[]		m_EventEtc;         //! 大規模イベント
    /// <summary>
    /// Banner entries read by CreateList and OnClickEtc, looked up by banner index.
    /// </summary>
    private HomeBannerData[]    m_EventEtcBanner;   //! その他イベント
	/// <summary>
	/// Area picked by a click or by MomentNextMenu; SetInfoData and OnClickOK read its index, and
	/// BackWorld and map changes clear it.
	/// </summary>
	private SingleMode3DAreaObject m_SelectArea3D;
	private GameObject m_InfoButtonOK;
	private GameObject m_InfoButtonCancel;
	/// <summary>
	/// Parent of all status markers, recreated under this window on each build and hidden while an
	/// area is shown.
	/// </summary>
	private GameObject m_ParentNewComplate;		//! NEWアイコンその他の親

	/// <summary>
	/// Set by an area click and cleared at the end of every Update, so OnClick3DWorld ignores a
	/// world click that follows an area click in the same frame.
	/// </summary>
	private bool m_Click3DAreaEnable;
	/// <summary>
	/// One entry per area that loaded with a SingleMode3DAreaObject component, in map order; lines
	/// and status markers attach to these entries.
	/// </summary>
	private List<AreaObjectData> m_AreaList = new List<AreaObjectData>();

	// 移動関連
	private EAreaMode m_AreaMode = EAreaMode.WORLD;
	/// <summary>
	/// True from each world build until the next public SetData, so the NEW reveal can only start
	/// on the first SetData after yieldCreateWorld.
	/// </summary>
	private bool m_NewEnable = true;
	/// <summary>
	/// True while the reveal coroutine holds the input lock; Update then leaves unlocking to the
	/// coroutine.
	/// </summary>
	private bool m_NewAreaMoveEnable;
	/// <summary>
	/// While true, Update advances m_AreaMoveTimeCount and blends the camera; MoveCamera_Area and
	/// MoveCamera_World set it.
	/// </summary>
	private bool m_CameraMoveEnable;
	private float m_AreaMoveTimeCount;
	/// <summary>
	/// Endpoints captured when a move starts; Update lerps between them every frame, so any other
	/// camera change made during a move is overwritten.
	/// </summary>
	private Vector3 m_StartCameraPos = Vector3.zero;
	private Vector3 m_EndCameraPos = Vector3.zero;
	private Vector3 m_StartTargetPos = Vector3.zero;
	private Vector3 m_EndTargetPos = Vector3.zero;
	private float m_StartCameraFov = 35f;
	private float m_EndCameraFov = 35f;

	// ワールド仕様物関連
	private GameObject m_WorldObj;
	private SingleModeWorldChangeButton m_WorldChangeButton;
	/// <summary>
	/// Called with the new world by WorldChange; SetData replaces it only when a non-null delegate
	/// is passed.
	/// </summary>
	private System.Action<WorldData> m_WorldCganeDelegate;
	private CmnButton m_MapChangeBtn;

	// マップ切り替え関連
	private Collider m_MapChangeBgCollider = null;
	/// <summary>
	/// Picker phase and the seconds spent in it; SetMapChangeStatus resets the timer and
	/// UpdateMapChange advances it.
	/// </summary>
	private EMapChangeStatus m_MapChangeStatus = EMapChangeStatus.Closed;
	private float m_MapChangeStatusSec = 0f;
	/// <summary>
	/// Arrow colliders under the scroll button, looked up on status changes until some are found,
	/// then reused.
	/// </summary>
	private Collider[] m_MapChangeArrowCollider = null;
	/// <summary>
	/// Adapter scroll position recorded at the start of each UpdateMapChange, the reference for
	/// IsMapScroll.
	/// </summary>
	private Vector3 m_MapScrollLastPos;
	/// <summary>
	/// True when the list has moved since Update last recorded its position, i.e. it is still
	/// scrolling; false without an adapter.
	/// </summary>
	private bool IsMapScroll
	{
		get
		{
			if( m_AdapterMapChange == null ) return false;
			return m_AdapterMapChange.ScrollPos != m_MapScrollLastPos;
		}
	}
	/// <summary>
	/// Normal cycle: WORLD → WORLD_MOVE on an area click → AREA when the camera move ends →
	/// AREA_MOVE on back → WORLD when that move ends. The reveal path runs NEW → NEW_WORLD → AREA,
	/// and the coroutine sets AREA itself because ChangeMode leaves NEW_WORLD unchanged.
	/// </summary>
	public enum EAreaMode{
		NEW,		//! NEW演出
		NEW_WORLD,	//! NEW演出終了時
		WORLD,		//! ステージ一覧
		WORLD_MOVE,	//! ステージからエリア移動中
		AREA,		//! エリア詳細
		AREA_MOVE,	//! エリアからワールド移動中
	}

	/// 各エリアデータ管理クラス
	public class AreaObjectData{
		public AreaData	areaData;
		public SingleMode3DAreaObject	areaObj;
		public GameObject		aimTarget;
		/// <summary>
		/// Line leading from this area to the next one in the list; the last entry never gets one.
		/// </summary>
		public SingleMode3DAreaObject	lineObj;
		public SingleModeAreaNewComplate	newCompObj;

		public AreaObjectData(AreaData data, SingleMode3DAreaObject area, GameObject aim)
		{
			areaData = data;
			areaObj = area;
			aimTarget = aim;
		}
		public void SetLine(SingleMode3DAreaObject line)
		{
			lineObj = line;
		}
		public void SetNewComplate(SingleModeAreaNewComplate obj)
		{
			newCompObj = obj;
		}
	}

	//==============================================================================
	// Unity
	//==============================================================================
	/// <summary>
	/// Awake
	/// </summary>
	override public void Awake()
	{
		// The picker starts fully hidden: backdrop renderer and collider off and menu at the
		// closed position, then SetMapChangeStatus applies the Closed state to the rest.
		base.Awake();

		// マップ切り替え用のあれこれ
		if (m_MapChangeBg != null)
		{
			m_MapChangeBgCollider = m_MapChangeBg.gameObject.GetComponent<Collider>();
			m_MapChangeBg.enabled = false;
			if (m_MapChangeBgCollider != null)
			{
				m_MapChangeBgCollider.enabled = false;
			}
		}

		if( m_MapChangeMenu != null )
		{
			m_MapChangeMenu.localPosition = m_MapMenuClosePos;
		}
		SetMapChangeStatus(EMapChangeStatus.Closed);
	}

	/// <summary>
	/// リンクプレハブ受け取り
	/// </summary>
	/// <param name="param">リンク情報</param>
	public void ReceiveLinkPrefab( LinkPrefab.SendParam param )
	{
		// Linked prefabs are matched by object name; the empty first branch only ends the else-if
		// chain once the world change button is bound, and a bound map change button gets its
		// label.
		if( param.SetComponentToObjectWithNameCheck<SingleModeWorldChangeButton>( ref m_WorldChangeButton, "WorldChangeButton" ) ){ }
		else if ( param.SetComponentToObjectWithNameCheck<CmnButton>(ref m_MapChangeBtn, "MapChangeButton" ) )
		{
			m_MapChangeBtn.SafeText(TextData.GetText("SingleMode", 91302));
		}
	}

	/// <summary>
	/// 星を作る
	/// </summary>
	public IEnumerator yieldCreateWorld(DWAimCamera aimCamera, MapData mapData, WorldData worldData)
	{
		// Stores the arguments for later rebuilds and camera moves, then removes what a previous
		// build left: the map object, the area list and the marker parent.
		m_World = worldData;
		m_Map = mapData;
		m_AimCamera = aimCamera;

		if (m_WorldObj != null)
		{
			Destroy(m_WorldObj);
		}

		if (m_AreaList != null)
		{
			m_AreaList = new List<AreaObjectData>();
		}

		if (m_ParentNewComplate != null)
		{
			Destroy(m_ParentNewComplate);
		}

		// ワールドの読み込み
		GameObject resObj = null;
		// Waits for the map prefab; if it does not load, the coroutine ends here with an empty
		// area list and no marker parent.
		yield return StartCoroutine(CMNResources.yieldLoad(this, AppUtil.GetPathWorld(mapData.map_id), typeof(GameObject), (rd) =>
			{
				resObj = rd.obj as GameObject;
			}));

		if (resObj == null)
		{
			yield break;
		}

		m_WorldObj = Instantiate(resObj) as GameObject;
		if (m_WorldObj != null)
		{
			m_WorldObj.name = "World" + mapData.map_id.ToString("00");
			m_WorldObj.transform.parent = SceneBase.Instance.transform;
		}

		// The map prefab has to contain Camera_Aim_root and Area_root; the child count of
		// Area_root decides how many area prefabs are loaded.
		GameObject aimAreaRoot = CMNUtil.SearchGroupChild("Camera_Aim_root", m_WorldObj.transform);
		GameObject areaRoot    = CMNUtil.SearchGroupChild("Area_root", m_WorldObj.transform);

		int areaNum = areaRoot.transform.childCount;

		int mapId = mapData.map_id > TECHNICAL_MAP_ID ? mapData.map_id - TECHNICAL_MAP_ID : mapData.map_id;

		// Example: map_id 103 gives mapId 3 and addAreaId 16, so the loop loads area numbers 17,
		// 18 and on; map 1 gets offset 0.
		int addAreaId = (mapId - 1) > 0 ? (mapId - 1) * MAX_PLANET : 0;
		// エリアの読み込み
		for (int i = 0; i < areaNum; ++i)
		{
			var area_no = i + 1 + addAreaId;

			// エリアの読み込み
			GameObject resArea = null;
			// World id 1 builds area paths with GetPathWorldArea, every other world with
			// GetPathTechnicalWorldArea.
			string name = worldData.world_id == 1 ? AppUtil.GetPathWorldArea(mapData.map_id, area_no) : AppUtil.GetPathTechnicalWorldArea(mapData.map_id, area_no);
			yield return StartCoroutine(CMNResources.yieldLoad(this, name, typeof(GameObject), (rd) =>
			{
				resArea = rd.obj as GameObject;
			}));
			GameObject gmoArea = null;
			if (resArea != null)
			{
				gmoArea = Instantiate(resArea) as GameObject;
			}
			if (gmoArea != null)
			{
				gmoArea.SetLayer(LayerMask.NameToLayer("3D"));
				// Each area is named AreaNN and parented under the anchor of the same name in the
				// map, with a -90° x rotation; its aim point is Camera_Aim_AreaNN under the aim
				// root.
				gmoArea.name = "Area" + area_no.ToString("00");

				GameObject areaPos = CMNUtil.SearchGroupChild(gmoArea.name, m_WorldObj.transform);

				gmoArea.transform.parent = areaPos.transform;
				gmoArea.transform.localPosition = Vector3.zero;
				gmoArea.transform.localRotation = Quaternion.Euler(-90, 0, 0);
				gmoArea.transform.localScale = Vector3.one;

				SingleMode3DAreaObject area3D = gmoArea.GetComponent<SingleMode3DAreaObject>();

				GameObject aimCmr = CMNUtil.SearchGroupChild("Camera_Aim_Area" + area_no.ToString("00"), aimAreaRoot.transform);

				// Only areas carrying a SingleMode3DAreaObject are added, paired with area_list at
				// loop index i.
				if (area3D != null)
				{
					m_AreaList.Add(new AreaObjectData(GetAreaData(mapData, i), area3D, aimCmr));
				}
			}
		}

		// 線の読み込み
		for( int i = 1 ; i < m_AreaList.Count ; ++i )
		{
			// One line per consecutive pair: it sits at area i-1's anchor, turns to face area i's
			// anchor and is stored on entry i-1, so n areas get n-1 lines.
			GameObject gmo = CMNUtil.InstantiatePrefub("Prefabs/SingleMode/Line", "Line", m_AreaList[i - 1].areaObj.transform.parent);
			if( gmo != null )
			{
				gmo.SetLayer(LayerMask.NameToLayer("3D"));
				gmo.transform.localPosition = Vector3.zero;
				gmo.transform.localRotation = Quaternion.identity;
				gmo.transform.localScale    = Vector3.one;
				gmo.transform.LookAt(m_AreaList[i].areaObj.transform.parent);

				// スケールを合わせて調整
				float dist = Vector3.Distance(gmo.transform.position, m_AreaList[i].areaObj.transform.parent.position);
				// Local z becomes dist over the inherited world scale, so the line spans the gap
				// in world units; e.g. parent scale 2 and dist 10 give local z 5.
				gmo.transform.localScale = new Vector3(1, 1, dist * (1f/gmo.transform.lossyScale.z));

				SingleMode3DAreaObject line = gmo.GetComponent<SingleMode3DAreaObject>();
				m_AreaList[i-1].SetLine(line);
			}

		}

		// NEW演出などの親情報
		m_ParentNewComplate = new GameObject();
		m_ParentNewComplate.name = "NewComplate";
		m_ParentNewComplate.transform.parent = transform;
		m_ParentNewComplate.transform.localPosition = Vector3.zero;
		m_ParentNewComplate.transform.localRotation = Quaternion.identity;
		m_ParentNewComplate.transform.localScale    = Vector3.one;
		
		// NEW演出などの親情報
		for( int i = 0 ; i < m_AreaList.Count ; ++i )
		{
			// One marker per area, placed by projecting the area's Label child through the aim
			// camera to viewport space and back out through the 2D camera, with z flattened to 0.
			GameObject gmo = CMNUtil.InstantiatePrefub("Prefabs/SingleMode/SingleModeAreaStatus", "SingleModeAreaStatus", m_ParentNewComplate.transform);

			SingleModeAreaNewComplate ncObj = gmo.GetComponent<SingleModeAreaNewComplate>();
			if( ncObj != null )
			{
				ncObj.transform.localRotation = Quaternion.identity;
				ncObj.transform.localScale    = Vector3.one;
				Camera cmrTgt = aimCamera.GetComponent<Camera>();
				Camera cmr2d  = SceneBase.Instance.Camera2D();
				if( cmr2d != null && cmrTgt != null )
				{
					GameObject labelObj = CMNUtil.SearchGroupChild("Label", m_AreaList[i].areaObj.transform);
					if( labelObj != null )
					{
						Vector3 posScr = cmrTgt.WorldToViewportPoint( new Vector3(labelObj.transform.position.x, labelObj.transform.position.y, labelObj.transform.position.z) );
						Vector3 pos2d  = cmr2d.ViewportToWorldPoint( posScr );
						pos2d.z = 0;
						ncObj.transform.position = pos2d;
					}
				}
				m_AreaList[i].SetNewComplate(ncObj);
			}
		}

		// Arms the reveal for the next SetData.
		m_NewEnable = true;
	}

	/// <summary>
	/// データセット
	/// </summary>
	/// <param name="data">全体情報</param>
	public void SetData(SingleModeScene.SingleModeSeverData data, SingleModeScene.SingleModeCtrlParam param, System.Action<WorldData> worldChangeDelegate = null, bool lockEnable = false)
	{
		// SetDataArea runs first because it reads m_NewEnable, which this method clears, and it
		// returns the newest area.
		AreaObjectData newAreaData = SetDataArea();

		if( worldChangeDelegate != null ) m_WorldCganeDelegate = worldChangeDelegate;

		SetDataInfo( data );

		// Only WORLD and AREA adjust the panels here; any other mode keeps its current panel
		// state.
		switch( m_AreaMode )
		{
		case EAreaMode.WORLD:
			m_ParentAreaInfo.SafeActive( false );
			m_ParentButtonAreaInfo.SafeActive( false );
			m_ParentNewComplate.SafeActive( true );
			if( m_MapChangeBtn != null )
			{
				m_MapChangeBtn.gameObject.SafeActive( true );
			}
			break;

		case EAreaMode.AREA:
			m_ParentAreaInfo.SafeActive( true );
			m_ParentButtonAreaInfo.SafeActive( true );
			m_ParentNewComplate.SafeActive( false );
			if (m_MapChangeBtn != null)
			{
				m_MapChangeBtn.gameObject.SafeActive(true);
			}
			break;
		}

		// Stored before the private SetData at the end, which reads both.
		m_ServerData = data;
		m_CtrlParam = param;

		// ロックありの場合はプロパティ等の変更を行わない。
		// 孵化等イベントからの戻りでのソロモードに入ってきた際を想定
		if (!lockEnable)
		{
			// NEW演出の開始
			if (m_NewEnable && newAreaData != null)
			{
				// On a fresh build with a new area the reveal coroutine takes over, starting in
				// mode NEW; otherwise lines and areas go straight to their enabled animation.
				m_AreaMode = EAreaMode.NEW;
				StartCoroutine(yieldChangeLineEnable(newAreaData));
			}
			else
			{
				ChangeLineAnimetion(SingleMode3DAreaObject.EAnim.ENABLE);
				ChangeAreaAnimetion(SingleMode3DAreaObject.EAnim.ENABLE);
			}
		}
		else
		{
			// Under lock no reveal plays, but a fresh build with a new area still switches lines
			// and areas to enabled; under lock with no new area no animation changes.
			if (m_NewEnable && newAreaData != null)
			{
				ChangeLineAnimetion(SingleMode3DAreaObject.EAnim.ENABLE);
				ChangeAreaAnimetion(SingleMode3DAreaObject.EAnim.ENABLE);
			}
		}

		// Disarms the reveal until the next build, whether or not it ran.
		m_NewEnable = false;

		SetData(m_ServerData.world, m_CtrlParam.selDifficulty);
	}

	/// <summary>
	/// エリア用データセット
	/// </summary>
	private AreaObjectData SetDataArea()
	{
		// Binds each entry to area_list at the same index with OnClick3DArea as its click handler;
		// line i-1 gets the data of area i, the area it leads into.
		AreaObjectData newAreaData = null;
		for( int i = 0 ; i < m_AreaList.Count ; ++i )
		{
			AreaData areaData = GetAreaData( m_Map, i );
			m_AreaList[i].areaObj.SetData( i, areaData, OnClick3DArea );

			if( i > 0 && m_AreaList[i-1].lineObj != null )
			{
				m_AreaList[i-1].lineObj.SetData(i-1, areaData, null);
			}

			// ステージのNEWか
			SingleModeAreaNewComplate.EViewMode newcomp = SingleModeAreaNewComplate.EViewMode.NONE;
			// Marker rule: COMPLATE when mission_complete, which wins over new; NEW for a new area
			// when the reveal is not armed; NONE otherwise. While armed, the reveal coroutine
			// shows NEW later.
			if( areaData != null )
			{
				if( areaData.is_new )
				{
					if( !m_NewEnable )
					{
						newcomp = SingleModeAreaNewComplate.EViewMode.NEW;
					}
					// Ends up holding the last new area in list order, or null when none is new.
					newAreaData = m_AreaList[i];
				}
				if( areaData.mission_complete )
				{
					newcomp = SingleModeAreaNewComplate.EViewMode.COMPLATE;
				}
			}

			if( m_AreaList[i].newCompObj != null )
			{
				m_AreaList[i].newCompObj.SetData(newcomp);
			}
		}

		return newAreaData;
	}

	/// <summary>
	/// 情報系のデータセット
	/// </summary>
	private void SetDataInfo( SingleModeScene.SingleModeSeverData data )
	{
		// Sets the window caption to the map name, hooks the caption's back and home buttons and
		// fills the team menu before the event panels.
		var scene = SceneBase.Instance as SingleModeScene;

		SettingWidget(m_Map.name, string.Empty);

		CaptionWidget captionWidget = WidgetEngine.GetWidget<CaptionWidget>();
		if (captionWidget != null)
		{
			captionWidget.FuncButtonBack = OnClickButtonBack;
            captionWidget.FuncButtonHome = DefaultHomeButton;
        }

		TeamMenuWidget teamMenuWidget = WidgetEngine.GetWidget<TeamMenuWidget>();
		teamMenuWidget.SetData(data.dictTeam, null, data.teamMenuCost);
		if( scene != null )
		{
			teamMenuWidget.OnClickTeamAction = scene.OnClickTeamMenu;
		}

		// イベント情報
		if( data.eventData != null && data.eventData.weekday_area_array != null && data.eventData.weekday_area_array.Length > 0 )
		{
			// Each array is replaced only when the server sends entries, so an earlier one stays
			// otherwise; day-of-week shows its first area's name, while guerrilla and large events
			// show fixed texts.
			m_EventWeekday = data.eventData.weekday_area_array;
			m_LabelDayOfWeekEvent.SafeText(m_EventWeekday[0].name);
		}

		if( data.eventData != null && data.eventData.guerrilla_area_array != null && data.eventData.guerrilla_area_array.Length > 0 )
		{
			m_EventGuerrilla = data.eventData.guerrilla_area_array;

			// ゲリラだけ固定で
			m_LabelGuerrillaEvent.SafeText(TextData.GetText("SingleMode", 90900));
		}
		if( data.eventData != null && data.eventData.event_area_array != null && data.eventData.event_area_array.Length > 0 )
		{
			m_EventEtc = data.eventData.event_area_array;

			// 大規模だけ固定で
			m_LabelEvent.SafeText(TextData.GetText("SingleMode", 91100));
		}
		// みにイベント
		SetActiveEvent(data.eventData, true);
	}

	/// <summary>
	/// バックボタンが押されたとき
	/// </summary>
	public void OnClickButtonBack()
	{
		// Back first closes an open picker, then leaves area view for the map view, and only
		// otherwise changes to the Home scene.
		if (m_MapChangeStatus == EMapChangeStatus.Opened)
		{
			SetMapChangeStatus(EMapChangeStatus.Closing);
		}
		else if (m_AreaMode == EAreaMode.AREA)
		{
			// エリアから、過去エリア一覧に戻る
			BackWorld();
		}
		else
		{
			var scene = SceneBase.Instance as SingleModeScene;
			scene.ChangeScene("Home");
		}
	}

	/// <summary>
	/// みにイベントの表示・非表示
	/// </summary>
	/// <param name="eventData">情報</param>
	/// <param name="eventEnable">有効状態</param>
	private void SetActiveEvent( EventData eventData, bool eventEnable )
	{
		// Day-of-week and guerrilla panels follow eventEnable when their arrays have entries; the
		// large-event panel shows whenever its array has entries, whatever eventEnable is; every
		// panel hides when eventData is null.
		if( eventData != null && eventData.weekday_area_array != null && eventData.weekday_area_array.Length > 0 )
		{
			m_ParentDayOfWeekEvent.SafeActive( eventEnable );
		}
		else
		{
			m_ParentDayOfWeekEvent.SafeActive( false );
		}

		if( eventData != null && eventData.guerrilla_area_array != null && eventData.guerrilla_area_array.Length > 0 )
		{
			m_ParentGuerrillaEvent.SafeActive( eventEnable );
		}
		else
		{
			m_ParentGuerrillaEvent.SafeActive( false );
		}

		if( eventData != null && eventData.event_area_array != null && eventData.event_area_array.Length > 0 )
		{
			m_ParentEvent.SafeActive( true );
		}
		else
		{
			m_ParentEvent.SafeActive( false );
		}
	}
	
	/// <summary>
	/// データのセット
	/// </summary>
	private void SetData( WorldData data, AppDefine.Difficulty difficulty )
	{
		// Keeps the current world when one is set and only falls back to the argument when none
		// is; without either nothing happens.
		if( m_World == null ) m_World = data;
		if( m_World == null ) return;

		if( m_WorldChangeButton != null )
		{
			m_WorldChangeButton.gameObject.SafeActive( true );
			// World id 1 shows the button as OFF when the server has no technical maps and as
			// TEHNICAL otherwise; every other world shows SINGLE.
			if( m_World.world_id == 1 ) // 本番
			{
				// 過去ステージがないときはボタン非表示
				if( m_ServerData.worldTec == null || m_ServerData.worldTec.map_list == null || m_ServerData.worldTec.map_list.Length < 1 )
				{
					m_WorldChangeButton.SetData( SingleModeWorldChangeButton.EWorldChangeMode.OFF );
				}
				else
				{
					m_WorldChangeButton.SetData( SingleModeWorldChangeButton.EWorldChangeMode.TEHNICAL );
				}
			}
			else // 過去
			{
				m_WorldChangeButton.SetData( SingleModeWorldChangeButton.EWorldChangeMode.SINGLE );
			}
		}

		// ステージ情報の表示
		SetMapListAdapter( m_World.map_list, m_Map );

		// 難易度の設定
		m_CtrlParam.selDifficulty = difficulty;

		// ノッた時のボイス再生
		if( AppSystem.Instance != null )
		{
			// Plays the server's voice lines each time data is rebound.
			AppSystem.Instance.PlayVoiceArray( m_ServerData.voiceArray );
		}
	}

	/// <summary>
	/// リストの生成
	/// </summary>
	/// <param name="clear">クリア</param>
	private void CreateList(bool clear = false)
	{
		// Builds one banner item per entry of m_EventEtcBanner, with its index as selectNumber and
		// OnClickEtc as click handler; an empty array creates nothing. clear empties the adapter
		// first.
		if (m_Adapter != null)
		{
			if (clear)
			{
				m_Adapter.Clear();
			}

			int count = m_EventEtcBanner.Length;
			if (0 < count)
			{
				CmnBannerListItem.Data[] data = new CmnBannerListItem.Data[count];
				for (int i = 0; i < count; ++i)
				{
					data[i].data = null;
					data[i].selected = false;
					data[i].selectNumber = i;
					data[i].bannerResource = m_EventEtcBanner[i].resource;
					data[i].sceneName = m_EventEtcBanner[i].scene_name;
					data[i].menuID = m_EventEtcBanner[i].menu_id;
					data[i].eventID = m_EventEtcBanner[i].event_id;
					data[i].funcClick = OnClickEtc;
				}

				m_Adapter.Create(data);
			}
		}
	}

	/// <summary>
	/// NEW演出開始
	/// </summary>
	/// <param name="newAreaData">NEWになっているエリア</param>
	/// <returns>IEnumerator</returns>
	private IEnumerator yieldChangeLineEnable( AreaObjectData newAreaData )
	{
		// Waits until the scene reports ready and any running sub tutorial finishes before taking
		// the input lock.
		while( AppScene.IsScene == false )
		{
			yield return 0;
		}
		if( CMNBehaviour<SubTutorialManager>.IsExist == true )
		{
			// チュートリアル再生中は待つ
			while( CMNBehaviour<SubTutorialManager>.Instance.IsPlaying() == true )
			{
				yield return 0;
			}
		}

		// The flag tells Update not to unlock when the camera move below ends; this coroutine
		// unlocks at its own end.
		SceneBase.Instance.LockInput();
		m_NewAreaMoveEnable = true;

		// 演出開始待ち
		yield return new WaitForSeconds(m_WaitTime_Start);

		// 演出開始前に有効状態にしているエリアを無効に
		bool lineEnable = ChangeLineAnimetion(SingleMode3DAreaObject.EAnim.CHANGE_ENABLE);

		if( lineEnable )
		{
			yield return new WaitForSeconds(m_WaitTime_Line);
		}

		// NEW markers appear only at this point, since SetDataArea left them at NONE while the
		// reveal was armed.
		for( int i = 0 ; i < m_AreaList.Count ; ++i )
		{
			AreaData areaData = GetAreaData( m_Map, i );
			if( areaData != null )
			{
				if( areaData.is_new && m_AreaList[i].newCompObj != null )
				{
					m_AreaList[i].newCompObj.SetData(SingleModeAreaNewComplate.EViewMode.NEW);
				}
			}
		}

		// NEW演出
		yield return new WaitForSeconds(m_WaitTime_NewLabel);

		// カメラ移動開始
		m_AreaMode = EAreaMode.NEW_WORLD;
		OnClick3DArea( newAreaData.areaObj );
		yield return new WaitForSeconds(m_AreaMoveTime);

		// 出るやつの演出
		ChangeAreaAnimetion( SingleMode3DAreaObject.EAnim.CHANGE_ENABLE );

		yield return new WaitForSeconds(m_WaitTime_Area);

		// Ends in AREA with the detail panels shown and input released, because ChangeMode leaves
		// NEW_WORLD unchanged and Update skipped unlocking.
		m_ParentAreaInfo.SafeActive( true );
		m_ParentButtonAreaInfo.SafeActive( true );
		m_AreaMode = EAreaMode.AREA;
		SceneBase.Instance.UnLockInput();
		m_NewAreaMoveEnable = false;
	}

	/// <summary>
	/// 線の表示演出
	/// </summary>
	/// <param name="animType">アニメーション種別</param>
	/// <returns></returns>
	private bool ChangeLineAnimetion( SingleMode3DAreaObject.EAnim animType )
	{
		// Starts at 1 because line i-1 leads into area i; animates that line when area i is new,
		// and returns whether any line changed.
		bool check = false;
		for( int i = 1 ; i < m_AreaList.Count ; ++i )
		{
			AreaData areaData = GetAreaData( m_Map, i );
			if( areaData != null && areaData.is_new && m_AreaList[i-1].lineObj != null )
			{
				m_AreaList[i-1].lineObj.ChangeAnimation(animType);
				check = true;
			}
		}

		return check;
	}

	/// <summary>
	/// エリアの演出
	/// </summary>
	/// <param name="animType">アニメーション種別</param>
	private bool ChangeAreaAnimetion( SingleMode3DAreaObject.EAnim animType )
	{
		// Animates every area flagged new and returns whether any did.
		bool check = false;
		for( int i = 0 ; i < m_AreaList.Count ; ++i )
		{
			AreaData areaData = GetAreaData( m_Map, i );
			if( areaData != null && areaData.is_new && m_AreaList[i].areaObj != null )
			{
				m_AreaList[i].areaObj.ChangeAnimation(animType, true);
				check = true;
			}
		}

		return check;
	}

	/// <summary>
	/// エリアデータの取得
	/// </summary>
	/// <param name="mapData">マップ格納データ</param>
	/// <param name="index">index</param>
	/// <returns></returns>
	public AreaData GetAreaData( MapData mapData, int index )
	{
		// Returns null when the map has no area list or index is at or past its end.
		if( mapData.area_list != null && mapData.area_list.Length > index )
		{
			return mapData.area_list[index];
		}
		return null;
	}

	/// <summary>
	/// エリア管理データの取得
	/// </summary>
	/// <param name="area_id">エリアID</param>
	/// <returns></returns>
	public AreaObjectData GetAreaObjectData( int area_id )
	{
		// Linear search returning the first entry with a matching area id, or null.
		foreach( AreaObjectData data in m_AreaList )
		{
			if( data.areaData.area_id == area_id )
			{
				return data;
			}
		}
		return null;
	}

	/// <summary>
	/// エリアを指定してカメラ移動
	/// </summary>
	/// <param name="area3D">エリアオブジェクト</param>
	public void MoveCamera_Area( SingleMode3DAreaObject area3D )
	{
		// アプリ全体が入力を許可している場合のみ
		if( !IsOpen ) return;

		// 入力無効化
		SceneBase.Instance.LockInput();

		// Does nothing while the window is closed. Otherwise it locks input until Update ends the
		// move and records start as the current pose and end as the area pose, finding the entry
		// through area3D.index.
		m_AreaMoveTimeCount = 0f;
		m_CameraMoveEnable = true;

		m_StartCameraPos = m_AimCamera.cameraTransform.position;
		if( m_AreaList[area3D.index].aimTarget != null )
		{
			m_EndCameraPos = m_AreaList[area3D.index].aimTarget.transform.TransformPoint(new Vector3(0, 0, m_AreaDist));
		}
		else
		{
			m_EndCameraPos = area3D.transform.parent.TransformPoint(new Vector3(0, 0, m_AreaDist));
		}

		m_StartTargetPos = m_AimCamera.target.transform.position;
		if( m_AreaList[area3D.index].aimTarget != null )
		{
			m_EndTargetPos = m_AreaList[area3D.index].aimTarget.transform.position;
		}
		else
		{
			m_EndTargetPos = area3D.transform.position;
		}

		m_StartCameraFov = m_AimCamera.GetFov();
		m_EndCameraFov   = m_AreaFov;
	}

	/// <summary>
	/// ワールド状態にカメラを移動
	/// </summary>
	/// <param name="area3D"></param>
	public void MoveCamera_World( SingleMode3DAreaObject area3D )
	{
		// 入力無効化
		SceneBase.Instance.LockInput();

		// Same setup as MoveCamera_Area, but the end pose is the fixed world pose and the window
		// state is not checked.
		m_AreaMoveTimeCount = 0f;
		m_CameraMoveEnable = true;

		m_StartCameraPos = m_AimCamera.cameraTransform.position;
		m_EndCameraPos   = m_WorldPos;
		m_StartTargetPos = m_AimCamera.target.transform.position;	// ターゲットは原点固定
		m_EndTargetPos   = m_WorldTargetPos;
		m_StartCameraFov = m_AimCamera.GetFov();
		m_EndCameraFov   = m_WorldFov;
	}

	/// <summary>
	/// エリア表示状態に瞬間移動
	/// </summary>
	/// <param name="area3D">エリア管理オブジェクト</param>
	public void MomentCamera_Area( SingleMode3DAreaObject area3D )
	{
		// Puts camera, target and FOV at the end pose MoveCamera_Area would reach, in one step and
		// without locking input.
		if( m_AreaList[area3D.index].aimTarget != null )
		{
			m_AimCamera.cameraTransform.position = m_AreaList[area3D.index].aimTarget.transform.TransformPoint(new Vector3(0, 0, m_AreaDist));
		}
		else
		{
			m_AimCamera.cameraTransform.position = area3D.transform.parent.TransformPoint(new Vector3(0, 0, m_AreaDist));
		}
		if( m_AreaList[area3D.index].aimTarget != null )
		{
			m_AimCamera.target.transform.position = m_AreaList[area3D.index].aimTarget.transform.position;
		}
		else
		{
			m_AimCamera.target.transform.position = area3D.transform.position;
		}
		m_AimCamera.SetFov(m_AreaFov);
	}

	/// <summary>
	/// モードの変更
	/// </summary>
	public void ChangeMode()
	{
		// Called when a camera move ends: a move toward an area ends in AREA with the detail
		// panels shown, a move back ends in WORLD with markers shown, and NEW_WORLD is left for
		// the reveal coroutine.
		switch( m_AreaMode )
		{
		case EAreaMode.NEW_WORLD:
			// NEW使わないっぽい
			break;

		case EAreaMode.WORLD:
		case EAreaMode.WORLD_MOVE:
			m_AreaMode = EAreaMode.AREA;
			m_ParentAreaInfo.SafeActive( true );
			m_ParentButtonAreaInfo.SafeActive( true );
			break;
		case EAreaMode.AREA:
		case EAreaMode.AREA_MOVE:
			m_ParentNewComplate.SafeActive( true );
			m_AreaMode = EAreaMode.WORLD;
			break;
		}
	}

	/// <summary>
	/// エリア情報のセット
	/// </summary>
	public void SetInfoData()
	{
		// Reads the selected area's data by index; the detail panel is hidden here and shown again
		// when the move ends.
		AreaData areaData = GetAreaData( m_Map, m_SelectArea3D.index );

		m_ParentAreaInfo.SafeActive( false );

		if( areaData.area_id > TECHNICAL_AREA_ID )
		{
			m_AreaNameLabel.SafeText( areaData.Number(0) );
			m_AreaNameLabel.SafeText( areaData.Number(TECHNICAL_AREA_ID) );
		}
		else
		{
			m_AreaNameLabel.SafeText( areaData.Number(0) );
		}

		m_AreaInfoLabel.SafeText( areaData.name );

		// NEW情報
		SingleModeAreaNewComplate.EViewMode newcomp = SingleModeAreaNewComplate.EViewMode.NONE;
		// Same marker rule as SetDataArea but without the reveal check, so a new area always shows
		// NEW here.
		if( areaData.is_new )
		{
			newcomp = SingleModeAreaNewComplate.EViewMode.NEW;
		}
		if( areaData.mission_complete )
		{
			newcomp = SingleModeAreaNewComplate.EViewMode.COMPLATE;
		}
		if( m_AreaInfoNewComplate != null )
		{
			m_AreaInfoNewComplate.SetData( newcomp );
		}
	}
	//==============================================================================
	// Update
	//==============================================================================
	/// <summary>
	/// 更新処理
	/// </summary>
	public void Update()
	{
		// Advances the picker animation before the camera move.
		UpdateMapChange();

		if( m_CameraMoveEnable )
		{
			// エリアをクリックしたので移動
			m_AreaMoveTimeCount += Time.deltaTime;
			// Progress is elapsed time over m_AreaMoveTime; with the default 1 s and 0.5 s
			// elapsed, all three curves are evaluated at 0.5.
			float count = m_AreaMoveTimeCount / m_AreaMoveTime;
			// 移動終わり
			if( count >= 1f )
			{
				// The final frame clamps progress to 1 so the camera lands exactly on the end
				// pose; input unlocks unless the reveal holds the lock, and ChangeMode then moves
				// to the next phase.
				count = 1f;
				m_CameraMoveEnable = false;
				if( m_NewAreaMoveEnable == false )
				{
					SceneBase.Instance.UnLockInput();
				}

				// モードの切替
				ChangeMode();
			}
			// カメラ位置を移動
			float curveCmr  = m_CameraCurve.Evaluate(count);
			
			m_AimCamera.cameraTransform.position = Vector3.Lerp(m_StartCameraPos, m_EndCameraPos, curveCmr);

			// カメラのターゲットを移動
			float curveTgt  = m_TargetCurve.Evaluate(count);
			m_AimCamera.target.transform.position = Vector3.Lerp(m_StartTargetPos, m_EndTargetPos, curveTgt);

			// カメラの追従視野角を移動
			float curveFov  = m_FovCurve.Evaluate(count);
			// Example: going from 30.654 to 12.857 with a curve value of 0.5 gives a FOV of about
			// 21.76.
			m_AimCamera.SetFov(m_StartCameraFov + ((m_EndCameraFov - m_StartCameraFov) * curveFov));
		}

		// Cleared after every frame, so the area-click flag only suppresses world clicks within
		// one frame.
		m_Click3DAreaEnable = false;
	}

	/// <summary>
	/// マップ切り替え
	/// </summary>
	private void UpdateMapChange()
	{
		// Records the scroll position each frame before IsMapScroll can be read by a click.
		m_MapChangeStatusSec += Time.deltaTime;

		if( m_AdapterMapChange != null )
		{
			m_MapScrollLastPos = m_AdapterMapChange.ScrollPos;
		}

		// Each picker transition lasts 0.25 s; e.g. 0.1 s into Opening gives 0.4, so the menu is
		// 40% of the way from its closed position to zero with backdrop alpha 0.28.
		float timer01 = Mathf.Clamp(m_MapChangeStatusSec / 0.25f, 0.0f, 1.0f);

		if (m_MapChangeStatus == EMapChangeStatus.Opening)
		{
			if( m_MapChangeMenu != null )
			{
				m_MapChangeMenu.localPosition = Vector3.Lerp(m_MapMenuClosePos, Vector3.zero, timer01);
				if (m_MapChangeBg != null)
				{
					m_MapChangeBg.alpha = timer01 * 0.7f;
				}
				if (m_MapChangeStatusSec >= 0.25f)
				{
					SetMapChangeStatus(EMapChangeStatus.Opened);
				}
			}
		}
		else if (m_MapChangeStatus == EMapChangeStatus.Closing)
		{
			if( m_MapChangeMenu != null )
			{
				// Closing runs the same path in reverse, then settles into Closed after 0.25 s.
				m_MapChangeMenu.localPosition = Vector3.Lerp(m_MapMenuClosePos, Vector3.zero, 1f-timer01);
				if (m_MapChangeBg != null)
				{
					m_MapChangeBg.alpha = (1f - timer01) * 0.7f;
				}
				if (m_MapChangeStatusSec >= 0.25f)
				{
					SetMapChangeStatus(EMapChangeStatus.Closed);
				}
			}
		}
	}

	/// <summary>
	/// マップ切り替えのステータス変更
	/// </summary>
	/// <param name="status"></param>
	private void SetMapChangeStatus(EMapChangeStatus status)
	{
		m_MapChangeStatus = status;
		// Every status change restarts the 0.25 s transition timer.
		m_MapChangeStatusSec = 0f;

		if (m_MapChangeBgCollider != null)
		{
			// Backdrop renderer and collider stay enabled through Opening, Opened and Closing and
			// turn off only in Closed.
			m_MapChangeBgCollider.enabled = status != EMapChangeStatus.Closed;
		}

		if (m_MapChangeBg != null)
		{
			m_MapChangeBg.enabled = status != EMapChangeStatus.Closed;
		}

		if (status == EMapChangeStatus.Closed)
		{
			if( m_MapChangeMenu != null )
			{
				// Closed snaps the menu to its closed position, including when skipped to directly
				// without a Closing phase.
				m_MapChangeMenu.localPosition = m_MapMenuClosePos;
			}
		}

		if( m_MapChangeArrowCollider == null && m_ScrollBtnMapChange != null )
		{
			// Arrow colliders are looked up until found and then kept; an empty result is stored
			// as null so the lookup repeats on the next change.
			m_MapChangeArrowCollider = m_ScrollBtnMapChange.gameObject.GetComponentsInChildren<BoxCollider>();
			if (m_MapChangeArrowCollider == null || m_MapChangeArrowCollider.Length == 0)
			{
				m_MapChangeArrowCollider = null;
			}
		}

		if( m_MapChangeArrowCollider != null )
		{
			foreach( Collider col in m_MapChangeArrowCollider )
			{
				if( col != null )
				{
					// Arrows accept clicks only while the picker is fully open.
					col.enabled = (status == EMapChangeStatus.Opened);
				}
			}
		}

		if (status == EMapChangeStatus.Closed || status == EMapChangeStatus.Closing)
		{
			// The button shows one label while closed or closing and another while opening or
			// opened.
			m_MapChangeBtn.SafeText(TextData.GetText("SingleMode", 91302));
		}
		else
		{
			m_MapChangeBtn.SafeText(TextData.GetText("SingleMode", 91303));
		}
	}

	/// <summary>
	/// ステージリストのアダプターをセット
	/// </summary>
	/// <param name="mapList">生成元データ</param>
	/// <param name="currentMap">現在フォーカスのあたっているマップ</param>
	private void SetMapListAdapter(MapData[] mapList, MapData currentMap)
	{
		// Clears the list, then rebuilds it with each map flagged selected when its id matches the
		// current map and scrolls to that entry, or to index 0 when none matches; a null list
		// leaves it empty. Scroll buttons show only with more than one map.
		if( m_AdapterMapChange != null )
		{
			m_AdapterMapChange.Clear();
		}
		if( mapList == null ) return;

		var param = new SingleModeMapNameList.Data[mapList.Length];
		int resultIndex = 0;
		for (int i = 0; i < mapList.Length; ++i)
		{
			param[i].mapData = mapList[i];
			if (mapList[i].map_id == currentMap.map_id)
			{ 
				resultIndex = i;
				param[i].isSelect = true;
			}
			else
			{
				param[i].isSelect = false;
			}
		}

		if( m_AdapterMapChange != null )
		{
			m_AdapterMapChange.Create(param);
			m_AdapterMapChange.Scroll(resultIndex);
		}

		if (m_ScrollBtnMapChange != null)
		{
			m_ScrollBtnMapChange.gameObject.SafeActive(mapList.Length > 1);
		}
	}

	/// <summary>
	/// 一瞬で次のメニューに飛ぶ（安らぎの瞬間）
	/// </summary>
	/// <param name="data">惑星の親データ</param>
	/// <param name="param">制御用データ</param>
	public void MomentNextMenu(SingleModeScene.SingleModeSeverData data, SingleModeScene.SingleModeCtrlParam param)
	{
		// いろいろ設定して
		AreaData areaData = param.selArea;
		// With an event id or a schedule type set, data is rebound under lock (no reveal), the
		// window is hidden and the mode reset to WORLD.
		int eventid = param.eventId;
		SingleModeScene.EScheduleType schedule = param.scheduleType;
		if( eventid > 0 || schedule != SingleModeScene.EScheduleType.eNon )
		{
			SetData(data, param, null, true);
			this.gameObject.SafeActive( false );
			m_AreaMode = EAreaMode.WORLD;
		}
		else
		{
			// Otherwise the screen jumps straight into area view on the selected area, found by
			// its area id, with every panel, marker and button hidden.
			SetDataArea();
			SetDataInfo(data);
			AreaObjectData areaData2 = GetAreaObjectData(areaData.area_id);
			if( areaData2.areaObj != null )
			{
				MomentCamera_Area(areaData2.areaObj);
			}
			m_SelectArea3D = areaData2.areaObj;
			m_AreaMode = EAreaMode.AREA;
			SetInfoData();
			m_ParentAreaInfo.SafeActive( false );
			m_ParentButtonAreaInfo.SafeActive( false );
			m_ParentGuerrillaEvent.SafeActive( false );
			m_ParentEvent.SafeActive( false );
			m_ParentDayOfWeekEvent.SafeActive( false );
			m_ParentEtcEvent.SafeActive( false );
			m_ParentNewComplate.SafeActive( false );
			m_WorldChangeButton.gameObject.SafeActive( false );
			if( m_MapChangeBtn != null )
			{
				m_MapChangeBtn.gameObject.SafeActive( false );
			}
		}
	}

	/// <summary>
	/// 現在表示中のマップのインデックスを返します。
	/// </summary>
	/// <returns></returns>
	private int GetMapIndex()
	{
		// Index of the current map in the world's list, or 0 when a piece is missing or no id
		// matches.
		if (m_World == null || m_World.map_list == null || m_Map == null) return 0;
		for (int i = 0; i < m_World.map_list.Length; ++i)
		{
			if (m_World.map_list[i] != null && m_World.map_list[i].map_id == m_Map.map_id)
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// ワールドに戻る
	/// </summary>
	public void BackWorld()
	{
		// Hides the detail panels and starts the move back; the mode becomes AREA_MOVE, and
		// ChangeMode turns it into WORLD when the move ends.
		m_ParentAreaInfo.SafeActive( false );
		m_ParentButtonAreaInfo.SafeActive( false );
		MoveCamera_World( m_SelectArea3D );
		m_SelectArea3D = null;
		m_AreaMode = EAreaMode.AREA_MOVE;
	}

	/// <summary>
	/// カメラ位置の初期化
	/// </summary>
	public void CameraInit()
	{
		// Sets the world pose directly, without a move or an input lock.
		m_AimCamera.cameraTransform.position = m_WorldPos;
		m_AimCamera.target.transform.position = m_WorldTargetPos;
		m_AimCamera.SetFov(m_WorldFov);
	}
	//---------------------------------------------------------------------
	// OnClick
	//---------------------------------------------------------------------
	/// <summary>
	/// 3Dエリアオブジェクトのクリック処理
	/// </summary>
	private void OnClick3DArea( SingleMode3DAreaObject area3D )
	{
		// アプリ全体が入力を許可している場合のみ
		if( !IsOpen ) return;

		// Set before the isArea check, so a click on any SingleMode3DAreaObject, area or not,
		// suppresses OnClick3DWorld in this frame.
		m_Click3DAreaEnable = true;

		if( area3D.isArea )
		{
			// Only NEW_WORLD and WORLD start a move, and NEW_WORLD keeps its mode for the reveal
			// coroutine; clicks in every other mode, including during moves, are ignored.
			switch( m_AreaMode )
			{
			case EAreaMode.NEW_WORLD:
				m_SelectArea3D = area3D;
				SetInfoData();
				MoveCamera_Area(area3D);
				m_ParentNewComplate.SafeActive( false );
				break;

			case EAreaMode.WORLD:
				m_SelectArea3D = area3D;
				SetInfoData();
				MoveCamera_Area(area3D);
				m_ParentNewComplate.SafeActive( false );
				m_AreaMode = EAreaMode.WORLD_MOVE;
				break;

			case EAreaMode.AREA:
				break;
			}
		}
	}

	/// <summary>
	/// 3Dワールドオブジェクトのクリック処理
	/// </summary>
	public void OnClick3DWorld()
	{
		// 3Dエリアが押されているときは無視
		if( m_Click3DAreaEnable ) return;

		// Only in AREA does a click on the world go back; every other mode ignores it.
		switch( m_AreaMode )
		{
		case EAreaMode.WORLD:
			// 何もしない
			break;
			
		case EAreaMode.AREA:
			BackWorld();
			break;
		}
	}

	/// <summary>
	/// 曜日限定イベントの決定
	/// </summary>
	public void OnClickDayOfWeek()
	{
		// Selects the first day-of-week area and its first stage, with no map, schedule eWeek and
		// event id 0, then opens the next menu; nothing happens without such areas.
		var scene = SceneBase.Instance as AppScene;
		if( m_EventWeekday != null && m_EventWeekday.Length > 0 )
		{
			m_CtrlParam.selMap = null;
			m_CtrlParam.selArea = m_EventWeekday[0];
			// stage_listのStageDataには、areaは格納されていないので
			// ここでstage_listの要素からエリア情報を蓄えておく。
			m_CtrlParam.selStage = m_CtrlParam.selArea.stage_list[0];
			m_CtrlParam.scheduleType = SingleModeScene.EScheduleType.eWeek;
			m_CtrlParam.eventId = 0;
			scene.OpenMenuAnimWait( 1, true, true );
		}
	}

	/// <summary>
	/// ゲリラデータの決定
	/// </summary>
	public void OnClickGuerrilla()
	{
		// Same as OnClickDayOfWeek for the first guerrilla area, with schedule eGuerrilla.
		var scene = SceneBase.Instance as AppScene;
		if( m_EventGuerrilla != null && m_EventGuerrilla.Length > 0 )
		{
			m_CtrlParam.selMap = null;
			m_CtrlParam.selArea = m_EventGuerrilla[0];
			// stage_listのStageDataには、areaは格納されていないので
			// ここでstage_listの要素からエリア情報を蓄えておく。
			m_CtrlParam.selStage = m_CtrlParam.selArea.stage_list[0];
			m_CtrlParam.scheduleType = SingleModeScene.EScheduleType.eGuerrilla;
			m_CtrlParam.eventId = 0;
			scene.OpenMenuAnimWait( 1, true, true );
		}
	}

	/// <summary>
	/// その他データの決定
	/// </summary>
	public bool OnClickEtc(int index)
	{
		var scene = SceneBase.Instance as AppScene;
        // Looks up the banner's event id among the large-event areas; on a hit it fills the
        // selection with schedule eNon and that event id, opens the menu and returns false; it
        // returns true when the index is out of range or no area matches.
        if (m_EventEtcBanner != null && index < m_EventEtcBanner.Length)
        {
            AreaData data = GetEventIDtoData(m_EventEtcBanner[index].event_id);
            if (data != null)
            {
                m_CtrlParam.selMap = null;
                m_CtrlParam.selArea = data;
                // stage_listのStageDataには、areaは格納されていないので
                // ここでstage_listの要素からエリア情報を蓄えておく。
                m_CtrlParam.selStage = m_CtrlParam.selArea.stage_list[0];
                m_CtrlParam.scheduleType = SingleModeScene.EScheduleType.eNon;
                m_CtrlParam.eventId = m_EventEtcBanner[index].event_id;
                scene.OpenMenuAnimWait(1, true, true);
                return false;
            }
        }
        return true;
	}

	/// <summary>
	/// 大規模イベントの決定
	/// </summary>
	public void OnClickEvent()
	{
		// 大規模イベントがセットされていたら
		var scene = SceneBase.Instance as AppScene;
		// Selects the first large-event area with its own event id and schedule eNon.
		if( m_EventEtc != null && m_EventEtc.Length > 0 )
		{
			m_CtrlParam.selMap = null;
			m_CtrlParam.selArea = m_EventEtc[0];
			// stage_listのStageDataには、areaは格納されていないので
			// ここでstage_listの要素からエリア情報を蓄えておく。
			m_CtrlParam.selStage = m_CtrlParam.selArea.stage_list[0];
			m_CtrlParam.scheduleType = SingleModeScene.EScheduleType.eNon;
			m_CtrlParam.eventId = m_EventEtc[0].event_id;
			scene.OpenMenuAnimWait( 1, true, true );
		}
	}

	/// <summary>
	/// ワールドボタン
	/// </summary>
	public void OnClickWorldChange()
	{
		// Input stays locked until WorldChange releases it, either when no target world exists or
		// in CreateMap; the picker snaps shut at once.
		var scene = SceneBase.Instance as AppScene;
		scene.LockInput();
		StartCoroutine( WorldChange() );

		// マップ切り替えを畳んでおく。
		SetMapChangeStatus(EMapChangeStatus.Closed);
	}

	/// <summary>
	/// マップ切り替えボタンの押下
	/// </summary>
	public void OnClickMapChangeButton()
	{
		// Clicks during a transition are ignored; Closed starts opening and Opened confirms a map.
		if (m_MapChangeStatus == EMapChangeStatus.Closing || m_MapChangeStatus == EMapChangeStatus.Opening)
		{
			return;
		}

		if (m_MapChangeStatus == EMapChangeStatus.Closed)
		{
			SetMapChangeStatus(EMapChangeStatus.Opening);
		}
		else if (m_MapChangeStatus == EMapChangeStatus.Opened)
		{
			// A still list confirms immediately; a moving one defers the choice until scrolling
			// stops.
			if (!IsMapScroll)
			{
				ChangeMapArea();
				SetMapChangeStatus(EMapChangeStatus.Closing);
			}
			else
			{
				StartCoroutine(DelayMapChangeButton());
			}
		}
	}

	/// <summary>
	/// マップ切り替えの地図押下
	/// </summary>
	private void ChangeMapArea()
	{
		if( m_AdapterMapChange != null )
		{
			// Takes the map at the adapter's current index and starts MapChange only when it
			// differs from the current map.
			MapData mapData = ((SingleModeMapNameList.Data)m_AdapterMapChange[m_AdapterMapChange.Index]).mapData;
			if( m_Map != null && mapData != null && m_Map.map_id != mapData.map_id )
			{
				StartCoroutine( MapChange( mapData.map_id ) );
			}
		}
	}

	/// <summary>
	/// スクロール後最後にスクロールがとまったタイミングで地図押下
	/// </summary>
	/// <returns></returns>
	private IEnumerator DelayMapChangeButton()
	{
		var scene = SceneBase.Instance as AppScene;
		// Locks input and starts closing, then polls each frame until the list stops moving before
		// confirming the map it rests on.
		scene.LockInput();
		SetMapChangeStatus(EMapChangeStatus.Closing);

		while(IsMapScroll)
		{
			yield return null;
		}

		scene.UnLockInput();
		ChangeMapArea();
	}

	/// <summary>
	/// マップ切り替えの視界の背景板を開く
	/// </summary>
	public void OnClickMapChangeBg()
	{
		// A backdrop click only closes a fully open picker.
		if (m_MapChangeStatus == EMapChangeStatus.Opened)
		{
			SetMapChangeStatus(EMapChangeStatus.Closing);
		}
	}

	/// <summary>
	/// マップ切り替えの現在のそうさ？
	/// </summary>
	public void OnClickMapChange()
	{
	}
	/// <summary>
	/// マップ切り替え左矢印
	/// </summary>
	public void OnClickMapLeftArrow()
	{
		if (m_AdapterMapChange == null) return;
		float scrollX = m_MapScrollWidth;
		// Adds one page and rounds up to the next page boundary; with width 230 and the list at
		// 100, the target becomes 330 and then 460.
		Vector3 scrollPos = -m_AdapterMapChange.ScrollPos + new Vector3(scrollX, 0f, 0f);

		scrollPos.x += Mathf.Repeat(230f - scrollPos.x, scrollX);
		m_AdapterMapChange.Scroll(scrollPos, true);
	}

	/// <summary>
	/// マップ切り替え右矢印
	/// </summary>
	public void OnClickMapRightArrow()
	{
		if (m_AdapterMapChange == null) return;
		float scrollX = m_MapScrollWidth;
		// Subtracts one page and rounds down to a page boundary; with width 230 and the list at
		// 100, the target becomes -130 and then -230.
		Vector3 scrollPos = -m_AdapterMapChange.ScrollPos + new Vector3(-scrollX, 0f, 0f);

		scrollPos.x -= Mathf.Repeat(scrollPos.x, scrollX);
		m_AdapterMapChange.Scroll(scrollPos, true);
	}
	/// <summary>
	/// マップ切り替え
	/// </summary>
	private IEnumerator MapChange( int map_id )
	{
		var scene = SceneBase.Instance as AppScene;
		// Fades out first so the rebuild is hidden, then resets camera, panels, selection and mode
		// to the plain map view.
		scene.FadeStart(true);
		while(AppSystem.IsFading)
		{
			yield return null;
		}

		CameraInit();

		m_ParentAreaInfo.SafeActive( false );
		m_ParentButtonAreaInfo.SafeActive( false );
		m_SelectArea3D = null;
		m_AreaMode = EAreaMode.WORLD;

		// Finds m_Map again by id in the current world; when no map matches, m_Map stays as it
		// was.
		if( m_World.map_list != null )
		{
			// ✕ボタンで切り替えることもあるので、ここで切り替えるマップIDからm_Map再度探す
			for( int i = 0 ; i < m_World.map_list.Length ; ++i )
			{
				if( map_id == m_World.map_list[i].map_id )
				{
					m_Map = m_World.map_list[i];
					break;
				}
			}
		}

		// CreateMap rebuilds, rebinds data, unlocks input and fades back in.
		StartCoroutine( CreateMap() );
	}

	/// <summary>
	/// ワールド切り替え
	/// </summary>
	private IEnumerator WorldChange()
	{
		var scene = SceneBase.Instance as AppScene;

		// 必要情報の作成
		int mapIdx = GetMapIndex();
		// Switches world id 1 to the server's technical world and any other world back to world; a
		// missing target restores the main world and ends with input unlocked.
		m_World = m_World.world_id == 1 ? m_ServerData.worldTec : m_ServerData.world;
		if (m_World == null)
		{
			scene.UnLockInput();
			m_World = m_ServerData.world;
			yield break;
		}
		// Keeps the same map position where possible; e.g. index 5 in a world of three maps
		// becomes 2.
		if (mapIdx >= m_World.map_list.Length)
		{
			mapIdx = m_World.map_list.Length - 1;
		}
		m_Map = m_World.map_list[mapIdx];

		scene.FadeStart(true);
		while(AppSystem.IsFading)
		{
			yield return null;
		}

		CameraInit();

		m_ParentAreaInfo.SafeActive( false );
		m_ParentButtonAreaInfo.SafeActive( false );
		m_SelectArea3D = null;
		m_AreaMode = EAreaMode.WORLD;

		// The delegate hears of the new world before the rebuild starts.
		if( m_WorldCganeDelegate != null ) m_WorldCganeDelegate(m_World);

		StartCoroutine( CreateMap() );
	}

	private IEnumerator CreateMap()
	{
		// 星を作る処理
		yield return StartCoroutine(yieldCreateWorld(m_AimCamera, m_Map, m_World) );

		var scene = SceneBase.Instance as AppScene;
		// データのセット
		scene.UnLockInput();
		SetData( m_ServerData, m_CtrlParam );
		scene.FadeStart(false);
	}

	/// <summary>
	/// イベントIDからデータ参照
	/// </summary>
	/// <param name="id">イベントID</param>
	/// <returns>エリアデータ</returns>
	public AreaData GetEventIDtoData( int id )
	{
        // Returns the first large-event area whose event id matches, or null.
        foreach(AreaDataEvent data in m_EventEtc)
		{
			if( data.event_id == id )
			{
				return data;
			}
		}

		return null;
	}

	/// <summary>
	/// エリア詳細OKボタン
	/// </summary>
	public void OnClickOK()
	{
		if( m_SelectArea3D != null )
		{
			// Selects the current map, the clicked area and its first stage with schedule eNon,
			// and records the area as the map's last_area_id before opening the next menu.
			m_CtrlParam.selMap = m_Map;
			m_CtrlParam.selArea = m_Map.area_list[ m_SelectArea3D.index ];
			m_CtrlParam.selStage = m_CtrlParam.selArea.stage_list[0];
			m_CtrlParam.scheduleType = SingleModeScene.EScheduleType.eNon;
			m_CtrlParam.selMap.last_area_id = m_SelectArea3D.areaData.area_id;
			m_CtrlParam.eventId = 0;
			var scene = SceneBase.Instance as AppScene;
			scene.OpenMenuAnimWait( 1, true, true );
		}
	}

	/// <summary>
	/// ワールド情報の取得
	/// </summary>
	private void RequestGetWorld()
	{
		// Locks input and requests world data with argument 1; ResponseGetWorld unlocks once the
		// reply arrives.
		SceneBase.Instance.LockInput();
		if( m_Map == null ) return; 
		var param = new RequestData_SingleModeGetWorld( 1 );

		HttpRequestManager.Request( HttpRequestDefine.SINGLEMODE_GET_WORLD, param, ResponseGetWorld );
	}

	/// <summary>
	/// ワールド情報の取得
	/// </summary>
	private void ResponseGetWorld( HttpMsgPackRequest response )
	{
		// Input is released whatever the result; only a successful reply replaces the server's
		// world data.
		SceneBase.Instance.UnLockInput();
		if( response.isSuccess )
		{
			var data = response.GetResponseData<ResponseData_SingleModeGetWorld>();
			if( data != null && data.isSuccess )
			{
				CMNDebug.Log("成功 singlemode/GetWorld");
				m_ServerData.world = data.world;
			}
		}
	}

	/// <summary>
	/// マップ切り替えのマップ名リストのステータス
	/// </summary>
	private enum EMapChangeStatus
	{
		/// <summary>
		/// Cycle: Closed → Opening → Opened → Closing → Closed, each transition taking 0.25 s in
		/// UpdateMapChange.
		/// </summary>
		Closed,		//! 閉じている時
		Closing,	//! 閉じている途中
		Opening,	//! 開いている途中
		Opened,		//! 開いている時
	}
}
