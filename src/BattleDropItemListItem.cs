/*
 * Fills one row of the drop-item list from a Data value: a positive count shows the number and an
 * icon chosen by kind, and any other count hides the row.
 */
using UnityEngine;


public class BattleDropItemListItem : ListItemGeneric<BattleDropItemListItem.Data>
{
	/// <summary>
	/// データ.
	/// </summary>
	public struct Data
	{
		public int index;		//インデックス.
		public int no;			//表示種類.
		public int num;			//数値.
	}
	
    [DisplayName("アイコン")][SerializeField] private UISprite			m_Icon;
	[SerializeField,DisplayName("値")] private CMNUILabel					m_uiValue;

    protected override void OnItemShow(int index, BattleDropItemListItem.Data item)
	{
        if (item.num > 0)
        {
            gameObject.SafeActive(true);
			m_uiValue.SafeText(item.num.ToString());
			// The kind is padded to three digits, so kind 7 gives "Icon_DropItem007".
			m_Icon.spriteName = "Icon_DropItem"+item.no.ToString("000");
			//デフォルトじゃないアイコンなら点滅させる（Lvアップか素材の場合）しかしずれるので下で処理
			if(2 <= item.no) {
                // Stopping first makes kinds 2 and up restart the blink from the beginning each
                // time the row is shown.
                transform.animation.Stop();//インスペクターはLoop切ってちょ
                transform.animation.Play();
			}
        }
        else
        {
            gameObject.SafeActive(false);
        }
		
	}

	protected override void OnItemHide(int index, BattleDropItemListItem.Data item)
	{
	}

	protected override void OnItemRelease(int index, BattleDropItemListItem.Data item)
	{
	} 
}
