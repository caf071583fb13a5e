using UnityEngine;

/// <summary>
/// ホーム、またはユニットプロフィールの各種データを格納する。
/// 基本的には/UILocalShare/ とその配下にあるPrefabで利用するデータになるのだが、
/// カメラの位置取りなどが必要ため、Sceneファイル内部に配置している
/// </summary>
public class CmnMenuCamera3D : ElveVia.CMNBehaviour {

    /// <summary>
    /// ユニットプロフィール+テストタテ時の各データの取得用
    /// </summary>
    public class Param
    {
        /// <summary>
        /// Copied from the inspector values in Awake; read through the static properties.
        /// </summary>
        public float fov;
        public Rect rect;
        public Vector3 basePos;

        public Param(float _fov, Rect _rect, Vector3 _basePos)
        {
            fov = _fov;
            rect = _rect;
            basePos = _basePos;
        }
    }

    /// <summary>
    /// ユニットプロフィール用のデータ
    /// FOV
    /// </summary>
    [SerializeField]
    [DisplayName("カメラの FieldOfView")]
    [BeginGroup("ユニット詳細時")]
    private float m_CameraUnitProfileFov = 15f;

    /// <summary>
    /// ユニットプロフィール用のデータ
    /// Rect
    /// </summary>
    [SerializeField]
    [DisplayName("カメラの Rect")]
    private Rect m_CameraUnitProfileRect;

    /// <summary>
    /// ユニットプロフィール用のデータ
    /// BasePos
    /// </summary>
    [SerializeField]
    [DisplayName("ユニットベースの位置")]
    [EndGroup]
	private Vector3 m_CameraUnitProfileBasePos;

	/// <summary>
	/// ホーム用のデータ
	/// FOV
	/// </summary>
	[SerializeField]
	[DisplayName("カメラの FieldOfView")]
    [BeginGroup("ホーム画面")]
	private float m_CameraHomeFov = 15f;

    /// <summary>
    /// ホーム用のデータ
    /// Rect
    /// </summary>
    [SerializeField]
    [DisplayName("カメラの Rect")]
    private Rect m_CameraHomeRect;

    /// <summary>
    /// ホーム用のデータ
    /// BasePos
    /// </summary>
    [SerializeField]
    [DisplayName("ユニットベースの位置")]
	[EndGroup]
	private Vector3 m_CameraHomeBasePos;

    /// <summary>
    /// スケールを変更できるようにする特例データ
    /// </summary>
    public static float SCALE_FACTOR = 1.0f;

    /// <summary>
    /// ユニットプロフィール用のデータ
    /// </summary>
    private static Param m_UnitProfileParam;
    /// <summary>
    /// Null until some CmnMenuCamera3D has run Awake; with several instances, the last to wake
    /// wins.
    /// </summary>
    public static Param UnitProfileParam { get { return m_UnitProfileParam; } }

    /// <summary>
    /// ホーム用のデータ
    /// </summary>
    private static Param m_HomeParam;
    /// <summary>
    /// Same rule as UnitProfileParam: null before Awake, last instance wins.
    /// </summary>
    public static Param HomeParam { get { return m_HomeParam; } }

	/// <summary>
	/// 初期化。
	/// インスペクターから情報を取得した後で、プログラムから利用できるようにデータをセットする
	/// </summary>
	public void Awake()
    {
        // ユニットプロフィール用のデータの変更
        m_UnitProfileParam = new Param(
            m_CameraUnitProfileFov,
            m_CameraUnitProfileRect,
            m_CameraUnitProfileBasePos
        );

        // ホーム用のデータの変更
        m_HomeParam = new Param(
            m_CameraHomeFov,
            m_CameraHomeRect,
            m_CameraHomeBasePos
        );
    }
}
