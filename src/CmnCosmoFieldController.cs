using UnityEngine;
using System;
using System.Collections.Generic;
using ElveVia;

/// <summary>
/// Cosmo Field上の効果を表示するコントローラー
/// </summary>
public class CmnCosmoFieldController : CMNBehaviour {

	/// <summary>
	/// 配置背景リストの親オブジェクト
	/// </summary>
	[SerializeField]
	[DisplayName("配置背景リストの親オブジェクト")]
	private GameObject m_BgListParent = null;

	/// <summary>
	/// エフェクト用のオブジェクト
	/// </summary>
	[SerializeField]
	[DisplayName("エフェクト用のオブジェクト")]
	private GameObject m_EffectOrigin = null;

	/// <summary>
	/// 攻撃系のカラー
	/// </summary>
	[SerializeField]
	[DisplayName("攻撃系のカラー")]
	private Color m_AtkColor;

	/// <summary>
	/// 防御系のカラー
	/// </summary>
	[SerializeField]
	[DisplayName("防御系のカラー")]
	private Color m_DefColor;

	/// <summary>
	/// エフェクト一覧
	/// </summary>
	private List<EffectPanel> m_EffectList = new List<EffectPanel>();

	/// <summary>
	/// Awake
	/// </summary>
	public void Awake () {
		// エフェクトのリストを保存しましょう
		GameObject _effectOrigin = m_EffectOrigin;

		// 画面の配置を見て、
		// それをコピーして、
		// コピーした効果を入れる。
		int _num = m_BgListParent.transform.childCount;
		// The original effect object fills the first slot and one copy is made per further
		// background child, so effect count always equals child count. A parent with no children
		// still gets one panel that is never placed.
		m_EffectList.Add(new EffectPanel(_effectOrigin));
		for(int _i = 1; _i < _num; ++_i)
		{
			GameObject _effect = UnityEngine.Object.Instantiate(_effectOrigin) as GameObject;
			// Copies share the original's parent so local positions line up with the background
			// children.
			_effect.transform.parent = _effectOrigin.transform.parent;
			_effect.transform.localScale = _effectOrigin.transform.localScale;

			m_EffectList.Add(new EffectPanel(_effect));
		}

		// ローカル座標を一致させる
		for(int _i = 0; _i < _num; ++_i)
		{
			// Positions are copied before sorting, so the sort below orders panels by position
			// rather than by child order.
			m_EffectList[_i].SetLocalPosition(m_BgListParent.transform.GetChild(_i).localPosition);
		}

		// 見栄えがするように上からにしましょう
		m_EffectList.Sort((EffectPanel a, EffectPanel b) => {
			Vector3 _aPos = a.GetLocalPosition();
			Vector3 _bPos = b.GetLocalPosition();
			if(_aPos.x < _bPos.x)
			{	// 左は後に来る
				return 1;
			}
			if(_aPos.x > _bPos.x)
			{	// 右が前に来る
				return -1;
			}
			// Ｘが一致してる場合は上が前
			return (int)(_bPos.y - _aPos.y);
		});

		// 現時点では空にしておく。
		SetData(null);
	}

	/// <summary>
	/// 対象となるデータの指定
	/// </summary>
	/// <param name="unit"></param>
	public void SetData(Cosmicball.UnitData unit)
	{
		// データが存在しないので、表示なし
		if(unit == null)
		{
			foreach(EffectPanel _panel in m_EffectList)
			{
				_panel.SetActive(false);
			}
			return;
		}

		// エフェクトを書き込みます
		for(int _i = 0 ; _i < m_EffectList.Count; ++_i)
		{
			EffectPanel _panel = m_EffectList[_i];

			// _iマス目のデータを取り出し
			int _value = unit.GetCosmicFieldEffect(_i);

			// 0の場合は描かなくていいので、書き込まない
			if(_value == 0)
			{
				_panel.SetActive(false);
			}
			else if(_value > 0)
			{	// +の場合は攻撃
				_panel.SetActive(true);
				_panel.SetData("攻" + _value, m_AtkColor);
			}
			else
			{	// -の場合は防御
				_panel.SetActive(true);
				// Defence values are negative; shown as positive, for example -3 shows 防3.
				_panel.SetData("防" + -_value, m_DefColor);
			}
		}
	}

	/// <summary>
	/// エフェクトの扱い
	/// 本体と背景、ラベルなど
	/// </summary>
	private class EffectPanel{

		/// <summary>
		/// 自分自身のエフェクト
		/// </summary>
		GameObject m_Gmo;

		/// <summary>
		/// 背景の色を変更する時
		/// </summary>
		UISprite m_BgSpr;

		/// <summary>
		/// テキスト部分
		/// </summary>
		CMNUILabel m_Label;

		/// <summary>
		/// コンストラクタ。
		/// ここで自分の配下にあるものを探して、情報を書き込んでおく
		/// </summary>
		public EffectPanel (GameObject obj)
		{
			// 本体を代入
			m_Gmo = obj;

			// ラベルを探す
			m_Label = m_Gmo.GetComponentInChildren<CMNUILabel>();

			// 背景スプライト
			m_BgSpr = m_Gmo.GetComponentInChildren<UISprite>();
		}

		/// <summary>
		/// データの設定
		/// </summary>
		/// <param name="text"></param>
		public void SetData(string text, Color col)
		{
			// ダメの場合使えるように、追加で取る
			if(m_BgSpr == null)
			{
				// The lookup is repeated in case the child was missing when the panel was built.
				m_BgSpr = m_Gmo.GetComponentInChildren<UISprite>();
			}
			if(m_BgSpr != null)
			{
				m_BgSpr.color = col;
			}

			// 追加でテキスト取得
			if(m_Label == null)
			{
				m_Label = m_Gmo.GetComponentInChildren<CMNUILabel>();
			}
			if(m_Label != null)
			{
				CMNDebug.Log("m_Label is not null");
				m_Label.text = text;
			}
		}

		/// <summary>
		/// Activeの切り替え
		/// </summary>
		/// <param name="flag"></param>
		public void SetActive(bool flag)
		{
			m_Gmo.SetActive(flag);
		}

		/// <summary>
		/// ローカル座標の切り替え
		/// </summary>
		/// <param name="pos"></param>
		public void SetLocalPosition(Vector3 pos)
		{
			m_Gmo.transform.localPosition = pos;
		}

		/// <summary>
		/// ローカル座標の取得
		/// </summary>
		public Vector3 GetLocalPosition()
		{
			return m_Gmo.transform.localPosition;
		}

	}
}
