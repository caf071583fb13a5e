using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of pages and dialogs. Open shows the window (and its BackGround), plays its opening animation and then
/// calls OpenFunction; Close hides it and calls CloseFunction, whose result says whether the window object is
/// deactivated (false keeps it active). IsOpen stays true from Open until the close has ended.
/// A window with m_PopupEnable is a popup: while open it is on the popup stack, its panel is drawn above
/// POPUP_DEPTH with its BackGround just below it, and the BackGround is hidden when it closes.
/// </summary>
public class WindowBase : DWAnimation
{
	/// <summary>
	/// Panel depth from which popups are drawn.
	/// </summary>
	public const int POPUP_DEPTH = 10000;

	/// <summary>
	/// Ids of the open popups, in the order they were added.
	/// </summary>
	private static List<int> s_PopupList = new List<int>();
	private static int s_PopupId = 0;

	[DisplayName("ポップアップ")]
	public bool m_PopupEnable = false;

	[HideInInspector]
	public UIPanel myPanel;

	[HideInInspector]
	public Animation myAnimation;

	protected bool m_Opening = false;
	protected bool m_Closing = false;
	protected Action m_OpenFunction;
	protected Func<bool> m_CloseFunction;

	private bool m_IsOpen = false;
	private Coroutine m_OpenCoroutine = null;
	private int m_PopupIndex = 0;
	private GameObject m_BackGround;

	/// <summary>
	/// Dimming object shown behind the window while it is open.
	/// </summary>
	public GameObject BackGround
	{
		get { return m_BackGround; }
		set { m_BackGround = value; }
	}

	/// <summary>
	/// Called each time an opening has ended.
	/// </summary>
	public Action OpenFunction
	{
		get { return m_OpenFunction; }
		set { m_OpenFunction = value; }
	}

	/// <summary>
	/// Called each time a closing has ended; true lets the window object be deactivated.
	/// </summary>
	public Func<bool> CloseFunction
	{
		get { return m_CloseFunction; }
		set { m_CloseFunction = value; }
	}

	public bool IsOpen
	{
		get { return m_IsOpen; }
	}

	public bool IsClosing
	{
		get { return m_Closing; }
	}

	/// <summary>
	/// Layer of the BackGround (and everything below it).
	/// </summary>
	public int BGLayer
	{
		get { return m_BackGround != null ? m_BackGround.layer : 0; }
		set { m_BackGround.SetLayer(value); }
	}

	/// <summary>
	/// Depth of the BackGround's panel.
	/// </summary>
	public int BGDepth
	{
		get
		{
			UIPanel panel = m_BackGround != null ? m_BackGround.GetComponent<UIPanel>() : null;
			return panel != null ? panel.depth : 0;
		}
		set
		{
			UIPanel panel = m_BackGround != null ? m_BackGround.GetComponent<UIPanel>() : null;
			if (panel != null)
			{
				panel.depth = value;
			}
		}
	}

	//-----------------------------------
	// popup stack
	//-----------------------------------
	/// <summary>
	/// Puts a popup on the stack; the id returned takes it off again (RemovePopupCount).
	/// </summary>
	public static int AddPopupCount()
	{
		s_PopupId++;
		s_PopupList.Add(s_PopupId);
		return s_PopupId;
	}

	public static void RemovePopupCount(int idx)
	{
		s_PopupList.Remove(idx);
	}

	public static int GetPopupCountNum()
	{
		return s_PopupList.Count;
	}

	/// <summary>
	/// Empties the popup stack (at a scene change).
	/// </summary>
	public static void ResetPopup()
	{
		s_PopupList.Clear();
	}

	//-----------------------------------
	public virtual void Awake()
	{
		base.Awake();
		myPanel = GetComponent<UIPanel>();
		myAnimation = GetComponent<Animation>();
	}

	public virtual void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Shows the window and its BackGround and plays the opening animation; OpenFunction follows its end.
	/// </summary>
	public virtual void Open()
	{
		StopOpenCoroutine();
		gameObject.SetActive(true);
		m_IsOpen = true;
		m_Closing = false;
		m_Opening = true;

		if (m_PopupEnable && m_PopupIndex == 0)
		{
			m_PopupIndex = AddPopupCount();
			if (myPanel != null)
			{
				myPanel.depth = POPUP_DEPTH + GetPopupCountNum() * 2;
			}
		}
		if (m_BackGround != null)
		{
			m_BackGround.SetActive(true);
			if (m_PopupEnable && myPanel != null)
			{
				BGLayer = gameObject.layer;
				BGDepth = myPanel.depth - 1;
			}
		}

		if (myAnimation != null && myAnimation.clip != null)
		{
			myAnimation.Play();
		}
		if (IsPlayingOpenAnimation())
		{
			m_OpenCoroutine = StartCoroutine(yieldOpen());
		}
		else
		{
			EndOpen();
		}
	}

	private IEnumerator yieldOpen()
	{
		while (IsPlayingOpenAnimation())
		{
			yield return null;
		}
		m_OpenCoroutine = null;
		EndOpen();
	}

	private bool IsPlayingOpenAnimation()
	{
		return myAnimation != null && myAnimation.isPlaying && gameObject.activeInHierarchy;
	}

	private void EndOpen()
	{
		m_Opening = false;
		if (m_OpenFunction != null)
		{
			m_OpenFunction();
		}
	}

	/// <summary>
	/// Closes the window: it leaves the popup stack, CloseFunction is called and the object is deactivated
	/// (unless CloseFunction returns false); deleteEnable destroys it afterwards.
	/// </summary>
	public virtual void Close(bool deleteEnable = false)
	{
		if (!m_IsOpen && !gameObject.activeSelf)
		{
			if (deleteEnable)
			{
				Destroy(gameObject);
			}
			return;
		}
		StopOpenCoroutine();
		m_Opening = false;
		m_Closing = true;

		LeavePopup();

		bool deactivate = true;
		if (m_CloseFunction != null)
		{
			deactivate = m_CloseFunction();
		}
		m_Closing = false;
		m_IsOpen = false;
		if (deactivate)
		{
			gameObject.SetActive(false);
		}
		if (deleteEnable)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Puts the window back to closed at once (no animation, no callbacks).
	/// </summary>
	public void ResetAll()
	{
		StopOpenCoroutine();
		ResetAnimation();
		m_Opening = false;
		m_Closing = false;
		m_IsOpen = false;
		LeavePopup();
		gameObject.SetActive(false);
	}

	private void StopOpenCoroutine()
	{
		if (m_OpenCoroutine != null)
		{
			StopCoroutine(m_OpenCoroutine);
			m_OpenCoroutine = null;
		}
	}

	private void LeavePopup()
	{
		if (m_PopupIndex != 0)
		{
			RemovePopupCount(m_PopupIndex);
			m_PopupIndex = 0;
		}
		if (m_PopupEnable && m_BackGround != null)
		{
			m_BackGround.SetActive(false);
		}
	}
}
