/*
 * Builds one unit model under a given parent, caches its ball-attach, head and spine bones and its
 * BattleUnitState, tints every material, and records where the head nub sits relative to the model
 * root. CreateUnitPrefab must run first: the state, animator and controller methods all read
 * m_UnitState, which only that call fills. Animation changes go through the Animator on the same
 * object as the state component. Direction is stored as a local Y rotation and converted with a
 * 90-degree offset in both directions.
 */
using UnityEngine;
using ElveVia;

public class UnitBase : CMNBehaviour {

//変数

	private const string BN_HEAD_NUB = "Bn_HeadNub";
	private const string BN_HEAD = "Bn_Head";
	private const string BN_SPINE = "Bn_Spine";

	protected BattleUnitState m_UnitState = null;

	protected Transform m_BallGrabTf = null;

    protected Transform m_BnHead = null;
    protected Transform m_BnSpine = null;

	protected Transform m_ShadowTf = null;

	/// <summary>
	/// World-space offset from the model root to the head nub, captured once at creation; it does
	/// not follow later movement.
	/// </summary>
	private Vector3 m_FixHeadNubPosition = Vector3.zero;

	private	int	m_BoneType = 0;

	protected int[] m_PanelParamIds = null;

//アクセス関数

	public Transform bnHead
	{
		get { return m_BnHead; }
	}

    public Transform bnSpine
    {
        get { return m_BnSpine; }
    }

	public Transform shadow
	{
		get { return m_ShadowTf; }
	}

	public int boneType
	{
		get { return m_BoneType; }
	}

    public int[] panelParamIds
    {
        get { return m_PanelParamIds; }
    }

//一般処理

	public GameObject CreateUnitPrefab(GameObject _unitPrefab, Transform _parent, Color col, int _boneType, float model_size, float _headScale = 1f)
	{
		// The clone is only configured when Instantiate returns an object; otherwise null is
		// passed back to the caller.
		GameObject l_model = Instantiate(_unitPrefab) as GameObject;

		if (l_model != null)
		{
			// 親オブジェクトの設定
			l_model.transform.parent        = _parent;
			l_model.transform.localPosition = Vector3.zero;
			l_model.transform.localEulerAngles = Vector3.zero;
			// Scale is set before CalcPosition runs, so the stored head-nub offset already
			// includes model_size.
			l_model.transform.localScale       = Vector3.one * model_size;

			// ボーンの取得
			m_BallGrabTf = l_model.transform.FindName("Ball_Attach");
            m_BnHead     = l_model.transform.FindName(BN_HEAD);
            m_BnSpine    = l_model.transform.FindName(BN_SPINE);

			// ステート
			m_UnitState  = l_model.GetComponent<BattleUnitState>();
			if (m_UnitState != null)
			{
				// The state gets this unit before any other setup, so it is initialized even if
				// some bones turn out to be missing.
				m_UnitState.Initialize(this);
			}

			// ボーンタイプ
			m_BoneType   = _boneType;

			if (m_BallGrabTf == null)
			{
				CMNDebug.LogError(l_model.name  + "のモデルにBall_Attachがありません");
			}

			if (m_BnHead == null)
			{
				CMNDebug.LogError(l_model.name  + "のモデルにBn_Headがありません");
			}

			if (m_BnSpine == null)
			{
				CMNDebug.LogError(l_model.name  + "のモデルにBn_Spineがありません");
			}

			if (m_UnitState == null)
			{
				CMNDebug.LogError(l_model.name  + "のモデルにBattleUnitStateがありません");
			}

			// カラー
			SetColor(l_model, col);

			// ポジション
			CalcPosition(l_model);
		}

		return l_model;
	}

	/// <summary>
	/// パネルパラメーターセット
	/// </summary>
	/// <returns></returns>
	public bool SetParams(int[] _panelParamIds)
	{
		if (_panelParamIds == null)
		{
			return false;
		}

		// Exactly ten entries are accepted; the caller's array is stored by reference, not copied.
		if (_panelParamIds.Length != 10)
		{
			CMNDebug.LogError("_panelParamIds.Length" + _panelParamIds.Length);
			return false;
		}

		m_PanelParamIds = _panelParamIds;
		
		return true;
	}

	/// <summary>
	/// ステートの変更(条件つき)
	/// </summary>
	/// <param name="_state"></param>
	/// <returns></returns>
	public bool LimitedChangeState(global::Battle.UnitState _state)
	{
		// Needs a BattleUnitState found by CreateUnitPrefab, or the call fails with a null
		// reference.
		return m_UnitState.LimitedChangeState(_state);
	}

	/// <summary>
	/// SetDefaultIdleで必ずIdleに戻す
	/// </summary>
	public void SetDefaultIdleState()
	{
		m_UnitState.SetDefaultIdleState();
	}

	public void SetShadow(GameObject obj, Transform trans)
	{
		// Reparents the shadow and resets its local transform so it sits exactly on the given
		// parent.
		obj.transform.parent = trans;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;
		m_ShadowTf = obj.transform;
	}

    public RuntimeAnimatorController ChangeController(string path)
    {
        Animator l_animator = m_UnitState.GetComponent<Animator>();
        // The previous controller is returned, so passing it to the other overload puts it back.
        RuntimeAnimatorController returnvalue = l_animator.runtimeAnimatorController;
        // A missing asset or one of another type gives null through the as cast.
        l_animator.runtimeAnimatorController = CMNResources.Load(path, typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
        return returnvalue;
    }

    public RuntimeAnimatorController ChangeController(RuntimeAnimatorController motCtrl)
    {
        Animator l_animator = m_UnitState.GetComponent<Animator>();
        RuntimeAnimatorController returnvalue = l_animator.runtimeAnimatorController;
        l_animator.runtimeAnimatorController = motCtrl;
        return returnvalue;
    }

    public Animator GetAnimator()
    {
        return m_UnitState.GetComponent<Animator>();
    }

    public void ChangeMotion(string targetClipName, AnimationClip clip)
    {
        Animator l_animator = m_UnitState.GetComponent<Animator>();
        // A new override is built on each call around whatever controller is current, so repeated
        // calls stack overrides.
        AnimatorOverrideController overrideController = new AnimatorOverrideController();
        overrideController.runtimeAnimatorController = l_animator.runtimeAnimatorController;
        overrideController[targetClipName] = clip;
        l_animator.runtimeAnimatorController = overrideController;
    }

	public void SetColor(GameObject _unitPrefab, Color col)
	{
        Renderer[] renderers = _unitPrefab.transform.GetComponentsInChildren<Renderer>();

		foreach (Renderer renderer in renderers)
		{
			// Unity's materials property yields per-renderer instances, so the tint affects only
			// this model.
			foreach (Material mat in renderer.materials) 
			{
				mat.SetColor ("_VertexColor", col);
			}
		}
	}

	public void CalcPosition(GameObject _unitPrefab)
	{
		GameObject l_obj = CMNUtil.SearchGroupChild(BN_HEAD_NUB, _unitPrefab.transform);

		// Example: root at (0,0,0) and nub at (0,1.8,0) give an offset of (0,1.8,0).
		m_FixHeadNubPosition = l_obj.transform.position - _unitPrefab.transform.position;
	}

	public Vector3 GetPosition_FixHeadNub()
	{
		return m_FixHeadNubPosition;
	}
    
    /// <summary>
    /// 方向をセットする
    /// </summary>
    /// <param name="_angle"></param>
    public virtual void SetDirection(float _angle)
    {
        // Converts the caller's angle to a Y rotation: an angle of 0 gives Y 90, and 90 gives Y 0.
        transform.SetLocalEulerAnglesY(90.0f - _angle);
    }

    /// <summary>
    /// 方向を返す
    /// </summary>
    /// <returns></returns>
    public virtual float GetDirection()
    {
        // eulerAngles.y lies in 0 to 360, so the result lies in (-270, 90]; Y 270 returns -180.
        return 90.0f - transform.localRotation.eulerAngles.y;
    }

    //モーションスピード
    public void SetMotionSpeed(float _value)
    {
        // Unlike the other state calls, this one is skipped quietly when no state component
        // exists.
        if (null != m_UnitState)
        {
            m_UnitState.motionSpeed = _value;
        }
    }

	//カットイン用のテクスチャ。派生で変更すること
	public virtual void LoadCutInTexture()
	{

	}
}
