/*
 * Shows one reward item as an icon by picking one of several child groups from the item's
 * category. SetData first hides every group and the New marker, then turns on only the group for
 * that category and loads its texture or sprite from the item's resource name. Unit rewards are
 * drawn by a UnitGadget, with UnitGadgetAfterSetting registered as its callback to trim the level,
 * cost, job and condition parts according to the ViewContent kept in m_View. SetData uses whatever
 * m_EmblemTex and m_UnitGadget hold when it runs, so components from the ReceiveLinkPrefab_
 * methods take effect only if received first.
 */
using UnityEngine;
using System;
using Cosmicball;
using ElveVia;

/// <summary>
/// 報酬に関するGadgetクラス
/// </summary>
public class RewardGadget : CMNBehaviour
{
	//  ユニット用の背景
	[DisplayName("親オブジェクト")]
	[BeginGroup("ユニット")]
	[SerializeField]
	GameObject m_UnitBase;

	/// <summary>
	/// Can be replaced at runtime by ReceiveLinkPrefab_Unit.
	/// </summary>
	[DisplayName("ガジェット")]
	[EndGroup]
	[SerializeField]
	UnitGadget m_UnitGadget;

	// クリスタル用の背景
	[DisplayName("親オブジェクト")]
	[BeginGroup("クリスタル")]
	[SerializeField]
	GameObject m_SoulBase;

	[DisplayName("ロードテクスチャ")]
	[EndGroup]
	[SerializeField]
	DWLoadTexture m_SoulTex;

	// リアルマネー用の背景
	[DisplayName("親オブジェクト")]
	[BeginGroup("資金")]
	[SerializeField]
	GameObject m_MoneyBase;

	[EndGroup]
	[DisplayName("ロードテクスチャ")]
	[SerializeField]
	DWLoadTexture m_MoneyTex;


	// アイテム用の背景
	[DisplayName("親オブジェクト")]
	[BeginGroup("アイテム")]
	[SerializeField]
	GameObject m_ItemBase;

	[DisplayName("アイテムテクスチャ")]
	[EndGroup]
	[SerializeField]
	UISprite m_ItemSprite;


	// アイテム強化用の背景
	[DisplayName("親オブジェクト")]
	[BeginGroup("強化アイテム")]
	[SerializeField]
	GameObject m_BreakLimitItemBase;

	/// <summary>
	/// Shared by the training, limit-break, event point and event item categories, each of which
	/// shows m_BreakLimitItemBase.
	/// </summary>
	[DisplayName("強化アイテムテクスチャ")]
	[EndGroup]
	[SerializeField]
	DWLoadTexture m_BreakLimitTex;

	/// <exchange_money>
	/// 
	/// 交換マネー
	/// </exchange_money>
	[DisplayName("親オブジェクト")]
	[BeginGroup("フォトン")]
	[SerializeField]
	GameObject m_ExchangeMoneyBase;

	[DisplayName("ロードテクスチャ")]
	[EndGroup]
	[SerializeField]
	DWLoadTexture m_ExchangeMoneyTex;

	[DisplayName("親オブジェクト")]
	[BeginGroup("フレンドP")]
	[SerializeField]
	GameObject m_FriendBase;

	[DisplayName("スプライト")]
	[EndGroup]
	[SerializeField]
	UISprite m_FriendSpr;

	// エンブレム用の背景
	[DisplayName("親オブジェクト")]
	[BeginGroup("エンブレム")]
	[SerializeField]
	GameObject m_EmblemBase;

	[EndGroup]
	[DisplayName("ロードテクスチャ")]
	[SerializeField]
	DWLoadTexture m_EmblemTex;

	/// <summary>
	/// Shown only for items whose isNew flag is set.
	/// </summary>
	[DisplayName("Newオブジェクト")]
	[SerializeField]
	GameObject m_objNew;

	// コライダー
	private BoxCollider m_Collider;


	/// <summary>
	/// ViewContent
	/// 
	/// 他の子パーツをどうるか（コストやレベルなどの数値）
	/// </summary>
	public enum ViewContent
    {
        Face,
        Level,
        Cost,
        Type,
        Rarity,
        ALL
    }
    /// <summary>
    /// Written only for unit rewards; ALL, and any value without a case in UnitGadgetAfterSetting,
    /// leaves every unit part visible.
    /// </summary>
    private ViewContent m_View = ViewContent.ALL;

	/// <summary>
	/// Awake
	/// </summary>
	private void Awake()
	{
		// コライダー
		m_Collider = GetComponent<BoxCollider>();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Start()
    {
	
    }

   	/// <summary>
	/// 更新
	/// </summary>
	void Update ()
	{
	
	}

    /// <summary>
    /// エンブレム用のテクスチャロード
    /// </summary>
    /// <param name="param"></param>
    public void ReceiveLinkPrefab_Emblem(LinkPrefab.SendParam param)
    {
        // Replaces the serialized emblem loader with the one on the linked prefab.
        m_EmblemTex = param.gmo.GetComponent<DWLoadTexture>();
    }

    /// <summary>
    /// ユニットガジェット用取得
    /// </summary>
    /// <param name="param"></param>
    public void ReceiveLinkPrefab_Unit(LinkPrefab.SendParam param)
    {
        // Replaces the serialized unit gadget with the one on the linked prefab.
        m_UnitGadget = param.gmo.GetComponent<UnitGadget>();
    }
    
    /// <summary>
    /// itemid毎にラベルとかアイコンを切り替える
    /// </summary>
    /// <param name="_id"></param>
    /// <param name="_num"></param>
    public void SetData(ItemData _item, ViewContent _view = ViewContent.Level, bool activeCollider = true)
    {
		// Lets the same icon be shown as either tappable or display-only; the gadget itself is
		// always activated.
		if( m_Collider != null )
		{
            m_Collider.enabled = activeCollider;
        }
		gameObject.SetActive (true);
		
		// Every group is hidden first so that reusing the gadget for a different category leaves
		// no icon from the previous item.
		if(m_UnitBase != null)
		{
			m_UnitBase.SetActive(false);
		}
		if(m_ItemBase != null)
		{
			m_ItemBase.SetActive(false);
		}
		if(m_BreakLimitItemBase != null)
		{
			m_BreakLimitItemBase.SetActive(false);
		}
		if(m_MoneyBase != null)
		{
			m_MoneyBase.SetActive(false);
		}
		if(m_SoulBase != null)
		{
			m_SoulBase.SetActive(false);
		}
		if(m_FriendBase != null)
		{
			m_FriendBase.SetActive(false);
		}
		if(m_ExchangeMoneyBase != null)
		{
			m_ExchangeMoneyBase.SetActive(false);
		}
		if(m_EmblemBase != null)
		{
			m_EmblemBase.SetActive(false);
		}
		if(m_EmblemBase != null)
		{
			m_EmblemBase.SetActive(false);
		}
		if(m_objNew != null)
		{
			m_objNew.SetActive(false);
		}
		
		// A null item leaves the gadget active with all groups hidden.
		if (_item == null)
		{
            return;
        }

		if(m_objNew != null && _item.isNew == true)
		{
			m_objNew.SetActive(true);
		}

        // There is no default case, so a category not listed here leaves every group hidden.
        switch( (AppDefine.ItemCategory)_item.category )
		{
		case AppDefine.ItemCategory.eChargeGameMoney:
		case AppDefine.ItemCategory.eFreeGameMoney:
			{
                m_MoneyBase.SafeActive(true);
                // 資源
				if(m_MoneyTex != null)
				{
					m_MoneyTex.ChangeTexture(AppUtil.GetPathItemTexture(_item.resource));
				}
			}
			break;
		case AppDefine.ItemCategory.eExchangeMoney:
			{
				m_ExchangeMoneyBase.SetActive(true);
				// 資源
				if(m_ExchangeMoneyTex != null)
				{
					m_ExchangeMoneyTex.ChangeTexture(AppUtil.GetPathItemTexture(_item.resource));
				}
			}
			break;
		case AppDefine.ItemCategory.eChargeStone:
		case AppDefine.ItemCategory.eFreeStone:
		case AppDefine.ItemCategory.eRecoverStamina:
			{
				m_SoulBase.SetActive(true);
				// 資源
				if(m_SoulTex != null)
				{
					m_SoulTex.ChangeTexture(AppUtil.GetPathItemTexture(_item.resource));
				}
			}
			break;
		case AppDefine.ItemCategory.ePossession:
		case AppDefine.ItemCategory.eGiftBox:
			{
				m_ItemBase.SetActive(true);
				// 資源
				if(m_ItemSprite != null)
				{
					// Unlike the texture cases, the resource string is used directly as the sprite
					// name.
					m_ItemSprite.spriteName = _item.resource;
				}
			}
			break;
		case AppDefine.ItemCategory.eTrainingItem:
			{
				m_BreakLimitItemBase.SetActive(true);
				// 資源
				if(m_BreakLimitTex != null)
				{
					m_BreakLimitTex.ChangeTexture(AppUtil.GetPathTrainingMap(_item.resource));
				}
			}
			break;
		case AppDefine.ItemCategory.eLimitBreak:
			{
				m_BreakLimitItemBase.SetActive(true);
				// 資源
				if(m_BreakLimitTex != null)
				{
					m_BreakLimitTex.ChangeTexture(AppUtil.GetPathBreakLimitItemTexture(_item.resource));
				}
			}
			break;
		case AppDefine.ItemCategory.eUnit:
			{
				m_UnitBase.SetActive(true);
                // m_View is stored before SetData so the AfterSetting callback reads the view
                // chosen for this item.
                m_View = _view;
                m_UnitGadget.AfterSetting = UnitGadgetAfterSetting;
				// The as-cast yields null when the item is not a UnitData, and that null is passed
				// on to the unit gadget.
				UnitData unit = _item as UnitData;
                m_UnitGadget.SetData(unit, null, null, false);
			}
			break;
		case AppDefine.ItemCategory.eEmblem:
			{
				m_EmblemBase.SetActive(true);
				// 資源
				EmblemData ed = _item as EmblemData;
                // The emblem is drawn only when the item really is an EmblemData.
                if (ed != null)
                {
                    m_EmblemTex.ChangeTexture(AppUtil.GetPathEmblemTextures(ed.resource, ed.emblem_resource1, ed.emblem_resource2, ed.emblem_resource3));
                }
			}
			break;
		case AppDefine.ItemCategory.eEventPoint:
		case AppDefine.ItemCategory.eEventItem:
			{
                m_BreakLimitItemBase.SetActive(true);

                // A resource shorter than ten characters leaves the group shown with no texture
                // loaded.
                if( _item.resource.Length < 10 )
                {
                    return;
                }

                // イベント記念グラフィックファイル名の先頭にイベントの通し番号が入っている。今はこれを利用して画像表示を切り替えている。
                string numStr = _item.resource.Substring(0, 10);
                // The first ten characters are parsed as the event id, so a resource starting with
                // 0000000012 gives id 12; int.Parse throws if those characters are not an integer
                // in range.
                int id = int.Parse(numStr);

                if(m_BreakLimitTex != null)
                {
                    m_BreakLimitTex.ChangeTexture(AppUtil.GetPathEvetItemTexture(id, _item.resource));
                }
			}
			break;
		}
	}

    /// <summary>
    /// ビューの種類で、ユニットガジェットの
    /// 表示物をいじる
    /// </summary>
    /// <param name="obj"></param>
    private void UnitGadgetAfterSetting(object obj)
    {
        // The exact type is compared, so a subclass of either group type, or any other object, is
        // left untouched.
        if( obj.GetType() == typeof( UnitGadget.GroupRewardIcon ) )
        {
            // さっくり各々の処理
            UnitGadget.GroupRewardIcon group = (UnitGadget.GroupRewardIcon)obj;
            switch( m_View )
            {
                // Face hides level, cost and job; Level hides cost and job; Cost hides only job;
                // other views change nothing here.
                case ViewContent.Face:
                    group.groupLevel.Disable();
                    group.groupCost.Disable();
                    group.spriteJob.gameObject.SafeActive(false);
                    break;

                case ViewContent.Level:
                    group.groupCost.Disable();
                    group.spriteJob.gameObject.SafeActive(false);
                    break;

                case ViewContent.Cost:
                    group.spriteJob.gameObject.SafeActive(false);
                    break;
            }
        }
        else if (obj.GetType() == typeof(UnitGadget.GroupIcon))
        {
            UnitGadget.GroupIcon group = (UnitGadget.GroupIcon)obj;
            switch (m_View)
            {
                // The plain icon also has a condition sprite: Face hides all four parts, Type
                // hides level and condition, and Rarity hides only condition.
                case ViewContent.Face:
                    group.groupLevel.Disable();
                    group.groupCost.Disable();
                    group.spriteCondition.gameObject.SafeActive(false);
                    group.spriteJob.gameObject.SafeActive(false);
                    break;

                case ViewContent.Level:
                    group.groupCost.Disable();
                    group.spriteJob.gameObject.SafeActive(false);
                    break;

                case ViewContent.Cost:
                    group.spriteJob.gameObject.SafeActive(false);
                    break;

                case ViewContent.Type:
                    group.groupLevel.Disable();
                    group.spriteCondition.gameObject.SafeActive(false);
                    break;

                case ViewContent.Rarity:
                    group.spriteCondition.gameObject.SafeActive(false);
                    break;
            }
        }
    }
}
