/*
 * Switches one unit's screen between a detail window and a profile view. SetData stores the unit
 * and mode and hooks the window's detail click. OnToPicture then opens the profile, and its back
 * action reopens the window with the same unit and mode. ReceiveLinkPrefab must supply the profile
 * controller before the detail click.
 */
using UnityEngine;
using System;
using ElveVia;

public class UnitDetailView:CMNBehaviour
{
	private UnitProfileController m_CtrlUnitProfile;
	
	[DisplayName("詳細ウィンドウ")]
	[SerializeField]
	UnitDetailWindow    m_charaDetailWindow = null;

	//上部の戻りボタン
	public Action ClickGachaRedraw
	{
		// With no window assigned, the handler is dropped without notice.
		set{ if(m_charaDetailWindow != null) m_charaDetailWindow.ClickGachaRedraw = value; }
	}

	//ガチャに戻る、現在ガチャ中以外では使用されていない
	public Action ClickBackToGacha
	{
		set{ if(m_charaDetailWindow != null) m_charaDetailWindow.ClickBackToGacha = value; }
	}
	
	//汎用的な戻る
	public Action ClickBackButton
	{
		set{ if(m_charaDetailWindow != null) m_charaDetailWindow.ClickBackButton = value; }
	}

	public AppWindowBase WindowBase{
		get{return m_charaDetailWindow;}
	}

	public void ReceiveLinkPrefab( LinkPrefab.SendParam param )
	{
		UnitProfileController ctrl = param.gmo.GetComponent<UnitProfileController> ();
		if(ctrl)
		{
			m_CtrlUnitProfile  = ctrl;
			m_CtrlUnitProfile.BackFunction = OnBackFromPicture;
			// The profile object stays hidden until OnToPicture opens it.
			param.gmo.SetActive(false);
		}
	}

	public void Open()
	{
		m_charaDetailWindow.Open();
	}

	Cosmicball.UnitData m_UnitData;
	UnitDetailWindow.EControllMode m_Mode;
	public void SetData( Cosmicball.UnitData data , UnitDetailWindow.EControllMode mode , UnitDetailWindow.EStatusPickupOutput pickup = 0 , bool initTagFlag = true ) {

		m_UnitData = data;
		m_Mode = mode;

		m_charaDetailWindow.SetData( m_UnitData , mode , initTagFlag );
		m_charaDetailWindow.SetPickUpFlag( pickup );

		m_charaDetailWindow.OnDetailClickFunc = OnToPicture;


	}

	private void OnToPicture()
	{
		m_charaDetailWindow.Close(false);
		m_CtrlUnitProfile.SetData( m_UnitData );
		m_CtrlUnitProfile.Open();

	}

	private void OnBackFromPicture()
	{
		m_CtrlUnitProfile.Close(false);
		// The stored mode is reapplied, with false passed for initTagFlag this time.
		m_charaDetailWindow.SetData( m_UnitData , m_Mode , false );
		m_charaDetailWindow.Open();

	}

	public void Close()
	{
		m_charaDetailWindow.Close(false);
	}


    

	
}
