/*
 * Turns a drag-and-drop handle into the control for a sliding drawer whose root moves along X
 * between 0 (closed) and m_DrawerOpenX, and the sign of m_DrawerOpenX gives the direction.
 * Dragging moves the root directly, while a release or a click hands motion to Update, which
 * integrates velocity m_CurrentDx and acceleration m_CurrentDdx until the position passes an end
 * by SPACE and snaps there. Each move goes through SetParentPosition, which informs the root,
 * tracks open/closed status and fades or hides every other registered DrawerButton unless that
 * button allows double open. SetDrawerRoot and SetMaxOpenX must be called before movement has any
 * effect.
 */
using System.Collections.Generic;
using UnityEngine;
using ElveVia;

/// <summary>
/// DrawerButtonを管理するクラス
/// </summary>
public class DrawerButton : UIDragDropItem
{
	public enum EStatus
	{
		None,
		Closed,
		Opening,
		Opened,
	}

	//=====================================================
	// 定数定義 
	//=====================================================
	private const float SPACE = 0.5f;

	[SerializeField, DisplayName("ボタンのPanel")]
	private UIPanel m_PanelBtn;
	[SerializeField, DisplayName("キャラのアニメーション")]
	private Animation m_DrawerCharaAnimation;
	[SerializeField, DisplayName("ドロワーの複数同時オープンを許すか")]
	private bool m_ArrowDoubleOpen;
	public bool ArrowDoubleOpen{
		get{
			return m_ArrowDoubleOpen;
		}
		set{
			m_ArrowDoubleOpen = value;
		}
	}
	[SerializeField, DisplayName("ドロワーが最大限開いた時の板のα値")]
	private float m_DrawerAlpaMax = 0.7f;

	private IDrawerRoot m_DrawerRoot;

	private float m_StartX;
	private float m_CurrentX;
	private bool m_IsClickEnable;
	private float m_CurrentDx;
	private float m_CurrentDdx;
	private bool m_IsUpdateEnable;
	private float m_DrawerOpenX;
	private EStatus m_Status;
	private bool m_ForceColliderDisable;
	private Badge m_Batch;

	/// <summary>
	/// A registry shared by all instances: Awake adds each button and OnDestroy removes it.
	/// </summary>
	static private List<DrawerButton> m_AllDrawerBtn = new List<DrawerButton>();

	//=====================================================
	// メソッド
	//=====================================================

	/// <summary>
	/// Awakeです
	/// </summary>
	public void Awake()
	{
		m_Status = EStatus.None;
		m_AllDrawerBtn.Add(this);
		m_ForceColliderDisable = false;
	}

	protected override void Start()
	{
		base.Start();

		// Honours a Disable call made before Start ran.
		if(mCollider != null)mCollider.enabled = !m_ForceColliderDisable;
	}

	/// <summary>
	/// 最大限開いた時のX座標を設定
	/// </summary>
	public void SetMaxOpenX(float x)
	{
		m_DrawerOpenX = x;
	}

	public void SetDrawerAlpaMax(float x)
	{
		m_DrawerAlpaMax = x;
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	public void OnDestroy()
	{
		m_AllDrawerBtn.Remove(this);

		foreach(var drawerBtn in m_AllDrawerBtn)
		{
			if(drawerBtn == null || drawerBtn == this)continue;
			// When a drawer goes away, the others get rate 0 and become fully visible and
			// clickable again.
			drawerBtn.SetOtherPosition(0.0f);
		}
	}

	/// <summary>
	/// 有効化
	/// </summary>
	public void Enable()
	{
		if(mCollider != null)mCollider.enabled = true;
		m_ForceColliderDisable = false;
	}

	/// <summary>
	/// 無効化
	/// </summary>
	public void Disable()
	{
		if(mCollider != null)mCollider.enabled = false;
		m_ForceColliderDisable = true;
	}

	/// <summary>
	/// ドロワ大本の設定
	/// </summary>
	public void SetDrawerRoot(IDrawerRoot drawerRoot)
	{
		m_DrawerRoot = drawerRoot;
	}

	/// <summary>
	/// 更新
	/// </summary>
	protected override void Update()
	{
		base.Update();

		if(!m_IsUpdateEnable)return;

		float dir = GetDir();

		// Overshooting either end by SPACE stops the animation and snaps to that end.
		if( m_CurrentX * dir < -SPACE )
		{
			m_IsUpdateEnable = false;
			SetParentPosition(0.0f);
			return;
		}
		if( m_CurrentX * dir > m_DrawerOpenX * dir + SPACE )
		{
			m_IsUpdateEnable = false;
			SetParentPosition(m_DrawerOpenX);
			return;
		}

		// Per-frame integration; with m_DrawerOpenX 200, OpenDrawer begins at 1200 units/s and
		// slows by 400 units/s².
		m_CurrentX += m_CurrentDx * Time.deltaTime;
		m_CurrentDx += m_CurrentDdx * Time.deltaTime * dir;
		SetParentPosition(Clamp(m_CurrentX));
	}

	/// <summary>
	/// 押し等の管理
	/// </summary>
	protected override void OnPress(bool isPress)
	{
		base.OnPress(isPress);

		if(isPress && m_DrawerRoot != null)
		{
			// Each press restarts motion from the root's current X and records it as the drag
			// start.
			m_CurrentX = m_DrawerRoot.GetLocalPosition().x;
			m_StartX = m_CurrentX;
			m_CurrentDx = 0.0f;
			m_CurrentDdx = 0.0f;
			m_IsClickEnable = true;
		}
	}

	/// <summary>
	/// クリックした時
	/// </summary>
	protected void OnClick()
	{
		// Once a drag has started, the following click is ignored.
		if(!m_IsClickEnable)return;

		float dir = GetDir();

		// Near the open end the drawer closes, near the closed end it opens; e.g. with
		// m_DrawerOpenX 200, x 199.7 closes it and x 0.2 opens it.
		if( m_CurrentX * dir > m_DrawerOpenX * dir - SPACE )
		{
			CloseDrawer();
		}
		if( m_CurrentX * dir < SPACE )
		{
			OpenDrawer();
		}
	}

	/// <summary>
	/// リンクプレハブの受信処理
	/// </summary>
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		param.SetComponentToObject(ref m_Batch);
	}

	/// <summary>
	/// バッジを表示
	/// </summary>
	public void SetBadge(int num)
	{
		if(m_Batch == null)return;

		// The same count is passed as both arguments.
		m_Batch.SetData(num,num);

        if (m_DrawerCharaAnimation != null)
        {
            if (num > 0)
            {
                m_DrawerCharaAnimation.Play();
                // The character animation loops back and forth while the badge count is positive,
                // and stops at 0.
                m_DrawerCharaAnimation.wrapMode = WrapMode.PingPong;
            }
            else
            {
                m_DrawerCharaAnimation.Stop();
            }
        }
	}

	/// <summary>
	/// ドロワーを開ける
	/// </summary>
	public void OpenDrawer()
	{
		m_CurrentX = Clamp(m_CurrentX);
		m_CurrentDx = m_DrawerOpenX * 6.0f;
		m_CurrentDdx = m_DrawerOpenX * -2.0f;
		m_IsUpdateEnable = true;
	}

	/// <summary>
	/// ドロワーを閉じる
	/// </summary>
	public void CloseDrawer()
	{
		m_CurrentX = Clamp(m_CurrentX);
		m_CurrentDx = m_DrawerOpenX * -6.0f;
		m_CurrentDdx = m_DrawerOpenX *  2.0f;
		m_IsUpdateEnable = true;
	}

	/// <summary>
	/// ドラッグ開始処理
	/// </summary>
	protected override void OnDragStart()
	{
		base.OnDragStart();
		m_IsClickEnable = false;
	}

	/// <summary>
	/// ドラッグ中処理
	/// </summary>
	protected override void OnDrag(Vector2 delta)
	{
		base.OnDrag(delta);

		// Converts the screen drag into UI units before it is added to the position.
		float deltaX = delta.x * SceneBase.Instance.m_UIRoot.pixelSizeAdjustment;
		m_CurrentX += deltaX;

		// Velocity is only updated for frames with a non-zero delta, which avoids dividing by
		// zero.
		if(Time.deltaTime != 0.0f)
		{
			m_CurrentDx = deltaX / Time.deltaTime;
		}

		SetParentPosition(Clamp(m_CurrentX));
	}

	/// <summary>
	/// 大元の位置を更新する用
	/// </summary>
	public void SetParentPosition(float x)
	{
		if(m_DrawerRoot == null)return;

		float distance = Clamp(x);
		// Maps how far the drawer is open to a log scale, e.g. fully open gives log10(10)=1 and
		// half open gives log10(5)≈0.7.
		float scale = Mathf.Abs(distance / m_DrawerOpenX);
		scale = Mathf.Log10(scale * 10.0f);

		m_DrawerRoot.SetDrawerPosition(distance,scale * m_DrawerAlpaMax);

		foreach(var drawerBtn in m_AllDrawerBtn)
		{
			if(drawerBtn == null || drawerBtn == this)continue;
			drawerBtn.SetOtherPosition(scale);
		}

		EStatus newStatus = EStatus.None;
		float dir = GetDir();

		// Status uses the raw x, while the root is moved to the clamped distance.
		if(Mathf.Abs(x) < SPACE)
		{
			newStatus = EStatus.Closed;
		}else if( x * dir > m_DrawerOpenX * dir - SPACE )
		{
			newStatus = EStatus.Opened;
		}else
		{
			newStatus = EStatus.Opening;
		}

		if(m_Status != newStatus)
		{
			// Both flags mean "not Closed"; the root is told only when that changes, or on the
			// first update from None.
			bool isBeforeClosed = (m_Status != EStatus.Closed);
			bool isAfterClosed = (newStatus != EStatus.Closed);

			if(isBeforeClosed != isAfterClosed || m_Status == EStatus.None)
			m_DrawerRoot.OnChangeDrawerStatus(isAfterClosed);

			if(newStatus == EStatus.Opened)
			m_DrawerRoot.OnDrawerFullOpen();
		}
		m_Status = newStatus;

		// The collider is off while the drawer is between the ends, so taps are ignored
		// mid-motion.
		if(mCollider != null)mCollider.enabled = !(m_Status == EStatus.Opening) && !m_ForceColliderDisable;
	}

	/// <summary>
	/// 他のドロワーボタンが動いた時の移動量
	/// </summary>
	/// <param name="rate">どのくらいの深度に行くか</param>
	private void SetOtherPosition(float rate)
	{
		if (m_ArrowDoubleOpen)
			return;

		// Other buttons hide once rate reaches 0.5, about 32% open (log10(3.16)=0.5); they stay
		// clickable only below 0.1, about 12.6% open.
		gameObject.SafeActive(rate < 0.5f);

		if(mCollider != null)mCollider.enabled = (rate < 0.1f) && !m_ForceColliderDisable;

		if(m_PanelBtn != null)m_PanelBtn.alpha = Mathf.Max(0.0f,1.0f - rate * 2.0f);
	}

	/// <summary>
	/// ドラッグ終了処理
	/// </summary>
	protected override void OnDragEnd()
	{
		base.OnDragEnd();

		// For a positive m_DrawerOpenX: a drag that started nearer closed springs back shut if
		// released under 30% and slower than m_DrawerOpenX per second, otherwise it is pushed
		// open; a drag that started nearer open is mirrored.
		if(m_StartX < m_DrawerOpenX * 0.5f)
		{
			if( m_CurrentX < m_DrawerOpenX * 0.3f && m_CurrentDx < m_DrawerOpenX ){
				m_CurrentDdx = m_DrawerOpenX * -3.0f;
			}else{
				m_CurrentDdx = m_DrawerOpenX *  5.0f;
			}
		}else{
			if( m_CurrentX > m_DrawerOpenX * 0.3f && m_CurrentDx > m_DrawerOpenX ){
				m_CurrentDdx = m_DrawerOpenX *  3.0f;
			}else{
				m_CurrentDdx = m_DrawerOpenX * -5.0f;
			}
		}
		m_IsUpdateEnable = true;
	}

	/// <summary>
	/// 値を丸め込む
	/// </summary>
	private float Clamp(float param)
	{
		// The range is ordered by sign so that negative open positions still clamp correctly.
		if(m_DrawerOpenX > 0)
		{
			return Mathf.Clamp(param,0.0f ,m_DrawerOpenX);
		}else{
			return Mathf.Clamp(param,m_DrawerOpenX,0.0f);
		}
	}

	private float GetDir()
	{
		if(m_DrawerOpenX < 0)
		{
			return -1.0f;
		}else{
			return 1.0f;
		}
	}
}
