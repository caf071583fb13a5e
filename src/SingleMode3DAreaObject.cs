/*
 * Acts as a clickable 3D area marker. It records an index and area data, sets three Animator bools
 * to show the marker as disabled, enabled or appearing, and reports mouse clicks to a callback.
 * SetData picks the starting look: no data, or data flagged as new, shows the disabled state, and
 * any other data shows the enabled state.
 */
using UnityEngine;
using System;
using ElveVia;

public class SingleMode3DAreaObject : CMNBehaviour
{
	public enum	EAnim
	{
		DISABLE,
		ENABLE,
		CHANGE_ENABLE,
	};

	private Cosmicball.AreaData m_AreaData;
	private bool				m_AreaEnable	= false;
	private int					m_Index			= -1;

	private Action<SingleMode3DAreaObject>	m_ClickFunc;

	//=========================================================
	public int index
	{
		get{ return m_Index; }
	}

	public Cosmicball.AreaData areaData
	{
		get{ return m_AreaData; }
	}

	public bool isArea
	{
		// True only when SetData was given area data.
		get{ return ( m_AreaData == null ) ? false : true; }
	}
	//=========================================================

	public void SetData(int index, Cosmicball.AreaData areaData, Action<SingleMode3DAreaObject> func)
	{
		m_Index			= index;
		m_AreaData		= areaData;
		m_ClickFunc 	= func;

		if( m_AreaData != null ) {
			if( m_AreaData.is_new ) {
				ChangeAnimation(EAnim.DISABLE);
			}
			else {
				ChangeAnimation(EAnim.ENABLE);
			}
		}
		else {
			ChangeAnimation(EAnim.DISABLE);
		}
	}

	/// <summary>
	/// Each state sets exactly one of the three bools to true. The open sound plays only for
	/// CHANGE_ENABLE when soundPlay is passed.
	/// </summary>
	public void ChangeAnimation(EAnim no, bool soundPlay = false)
	{
		Animator anim = this.gameObject.GetComponent<Animator>();
		switch( no ) {
		case EAnim.ENABLE:
			anim.SetBool("White", true);
			anim.SetBool("Black", false);
			anim.SetBool("Appearance", false);
			break;
		case EAnim.DISABLE:
			anim.SetBool("White", false);
			anim.SetBool("Black", true);
			anim.SetBool("Appearance", false);
			break;
		case EAnim.CHANGE_ENABLE:
			anim.SetBool("White", false);
			anim.SetBool("Black", false);
			anim.SetBool("Appearance", true);
			if( soundPlay ) {
				SEPlayer.PlayOneShot("se_067_singlearea_open", 1f, 1f);
			}
			break;
		}
	}
	
	/// <summary>
	/// Unity calls this when the mouse is released over the same collider it was pressed on. The
	/// callback receives this object, so one handler can serve many areas.
	/// </summary>
	void OnMouseUpAsButton()
	{
		if( m_ClickFunc != null ) {
			m_ClickFunc(this);
		}
	}
}
