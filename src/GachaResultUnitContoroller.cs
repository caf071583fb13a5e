/*
 * Shows the results of a gacha draw as a grid of result items and plays their reveal animations
 * one after another. CreateLinkPrefab collects the result items, and the OK and One More buttons,
 * as their prefabs are linked. SetData then binds one unit to each item in index order and can
 * start the chain. Each item reports its index through NextItemAnim, which starts the next item
 * or, after the last one, calls the end callback. AnimSkip fast-forwards the chain but stops at
 * the next unit flagged as new. CreateUnitDetail opens the unit detail menu only once the result
 * has finished.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ElveVia;

public class GachaResultUnitContoroller : CMNBehaviour
{
	[SerializeField, DisplayName("CMNUIGrid")]
	private CMNUIGrid m_UIGrid;

	/// <summary>
	/// Kept sorted by Number, so entry i pairs with unit i in SetData and with the indices that
	/// NextItemAnim and AnimSkip use.
	/// </summary>
	private List<GachaResultItem> m_ListResultItem = new List<GachaResultItem>();
	private GachaScene.GachaCtrlParam m_CtrlParam;

	//	ガチャ結果data.
	private Cosmicball.UnitData[] m_UnitDataArray;

	//	演出終了時の委託関数.
	private Action m_FuncAnimEnd;

	//	現在実行中のIndex.
	private int m_CurrentIdx;

	/// <summary>
	/// ガチャの結果を表示する用のオブジェクトを作成
	/// </summary>
	/// <param name="param"></param>
	public void CreateLinkPrefab( LinkPrefab.SendParam param )
	{
		if(param.gmo.name == "ButtonOK")
		{
			CMNUILabel infoLabel = param.gmo.GetComponentInChildren<CMNUILabel>();
			infoLabel.SafeText( ElveVia.TextData.GetText("System", 10100) );
		}
		// The else below belongs only to this check. Every other object, ButtonOK included,
		// reaches the unit branch. It adds an entry only when it has a GachaResultItem child.
		if(param.gmo.name =="ButtonOneMore")
		{
			CMNUILabel infoLabel = param.gmo.GetComponentInChildren<CMNUILabel>();
			infoLabel.SafeText( ElveVia.TextData.GetText("Gacha", 50700) );
		}

		//	ユニットの場合.
		else
		{
			GachaResultItem resultItem = param.gmo.GetComponentInChildren<GachaResultItem>();
			if( resultItem != null )
			{
				resultItem.Number = param.number;
				m_ListResultItem.Add(resultItem);
			}


			if( m_ListResultItem.Count > 0 )
			{
				// The list is sorted again after each add, so the order stays correct whatever
				// order the prefabs link in.
				m_ListResultItem.Sort(
					delegate (GachaResultItem a, GachaResultItem b)
					{
						return a.Number - b.Number;
					}
				);
			}
		}
	}



	public void SetData( GachaScene.GachaCtrlParam _ctrlParam, Cosmicball.UnitData[] _unit, Action _funcEnd, Action _funcNewStartAnim, Action _funcNewEndAnim, bool _startAnim  = false, bool _redisplay = false)
	{
		m_CtrlParam = _ctrlParam;

		//	演出終了時の委託関数を設定.
		m_FuncAnimEnd = _funcEnd;
		m_UnitDataArray = _unit;
		
		//	実行インデックスをリセット.
		m_CurrentIdx = -1;

		// A null unit array counts as zero units, and items past len stay hidden. The list must
		// hold at least len items.
		int len = ( _unit != null ) ? _unit.Length : 0;

		//	最初は全て非アクティブ.
		int num = ( m_ListResultItem != null ) ? m_ListResultItem.Count : 0;
		for(int i = 0; i < num; i++)
		{
			m_ListResultItem[i].gameObject.SafeActive(false);
		}

		//	コンテニューの場合.
		if(_redisplay)
		{
			for(int i = 0; i < len; i++)
			{
				m_ListResultItem[i].gameObject.SafeActive(true);
				m_ListResultItem[i].SetData(_unit[i], CreateUnitDetail);
			}

			//	グリッドを再配置.
			m_UIGrid.RefreshPosition();
		}
		//	通常ガチャ結果.
		else
		{
			// Each item gets NextItemAnim, so when an item finishes its animation it starts the
			// next one.
			for(int i = 0; i < len; i++)
			{
				m_ListResultItem[i].gameObject.SafeActive(true);
				//	セットアップ.
				m_ListResultItem[i].SetData( _unit[i], NextItemAnim, CreateUnitDetail, _funcNewStartAnim, _funcNewEndAnim, m_CtrlParam );
			}

			//	グリッドを再配置.
			m_UIGrid.RefreshPosition();

			//　演出開始フラグが立っていたら演出開始.
			if(_startAnim)
			{
				m_CurrentIdx = 0;
				m_ListResultItem[0].StartAnim();
			}
		}
	}



	public void StartLineAnim()
	{
		if(m_ListResultItem == null)
		{
			return;
		}

		m_CurrentIdx = 0;

		m_ListResultItem[0].StartAnim();
	}


	public void NextItemAnim( int _itemIndex )
	{
		//	次の演出に遷移.
		_itemIndex++;
		m_CurrentIdx = _itemIndex;

		// For example, with 10 units, item 9 finishing makes the index 10, so the end callback
		// runs and no item is started.
		if( m_UnitDataArray.Length <= _itemIndex )
		{
			if( m_FuncAnimEnd != null )
			{
				m_FuncAnimEnd();
			}
			return;
		}

		m_ListResultItem[_itemIndex].StartAnim();
	}


	/// <summary>
	/// NEWユニットが設定されているアイテムのインデックスを取得
	/// </summary>
	/// <param name="idx"></param>
	/// <returns></returns>
	private int GetNextNewGetUnit(int idx)
	{
		if(m_UnitDataArray == null)
		{
			return -1;
		}

		int len = m_UnitDataArray.Length;
		// Null entries are skipped. Returns the first index at or after idx whose unit is new.
		for (int i = idx; i < len; i++)
		{
			if(m_UnitDataArray[i] == null)
			{
				continue;
			}

			if(m_UnitDataArray[i].isNew)
			{
				return i;
			}
		}
		return -1;
	}



	/// <summary>
	/// 演出をスキップさせる.
	/// </summary>
	/// <returns></returns>
	public bool AnimSkip()
	{
		//	リザルト情報がない場合は終了.
		if(m_UnitDataArray == null)
		{
			return true;
		}


		int unitlen = m_UnitDataArray.Length;

		//	演出中のインデックスを取得.
		int AnimCurrentIdx = m_CurrentIdx;

		//	次のニューユニットが取れるインデックスを取得.
		int NextNewGetUnit = GetNextNewGetUnit(AnimCurrentIdx+1);

		//	インデックスがマイナスの場合は初期化.
		if(AnimCurrentIdx < 0)
		{
			AnimCurrentIdx = 0;
		}


		//	次のニューユニットが存在しない場合は、アイテムの数を設定.
		if(NextNewGetUnit < 0)
			NextNewGetUnit = unitlen;



		//	スキップ処理処理.
		for(int i = AnimCurrentIdx; i < NextNewGetUnit && i < unitlen; i++)
		{
			m_ListResultItem[i].Skip();
		}

		//	グリッド再配置.
		m_UIGrid.RefreshPosition();

		//	インデックス設定.
		m_CurrentIdx = NextNewGetUnit;

		return m_CurrentIdx >= unitlen;
	}



	/// <summary>
	/// ユニットの詳細作成.
	/// </summary>
	/// <param name="_unit"></param>
	public void CreateUnitDetail( Cosmicball.UnitData _unit )
	{
		if( !m_CtrlParam.finishResult )
		{
			return;
		}
		
		// The chosen unit is stored in the control parameter before the menu opens, because
		// GachaScene.OpenUnitDetail reads selectUnit from there.
		m_CtrlParam.selectUnit = _unit;

		AppScene scene = ElveVia.SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait((int)GachaScene.EMenu.eUnitDetail, true, true);
	}
}
