/*
 * Displays one row of a gacha contents list. When the list shows an item, it fills the unit gadget
 * from the item's unit data and writes the item's rate into a formatted label. Hiding and
 * releasing an item do nothing.
 */
using UnityEngine;

public class GachaGoodsContentItem : ListItemGeneric<GachaGoodsContentItem.Data>
{
    [SerializeField, DisplayName("ユニット")]
    UnitGadget m_UnitGadget;

    [SerializeField, DisplayName("確立ラベル")]
    CMNUILabel m_PercentageLabel;

	protected override void OnItemShow( int index, GachaGoodsContentItem.Data item )
    {
        m_UnitGadget.SetData(item.unit_data, null, null, false);
        // The rate is divided by ten before it is formatted, so an establishment of 25 becomes the
        // string 2.5.
        m_PercentageLabel.text = CMNUtil.StrFormat(
            ElveVia.TextData.GetText("Gacha", 50400),
            new[] { (item.establishment / 10f).ToString() });
	}

	protected override void OnItemHide( int index, GachaGoodsContentItem.Data item )
    {
    }

	protected override void OnItemRelease( int index, GachaGoodsContentItem.Data item )
    {
    }

	/// <summary>
	/// List item data to display.
	/// </summary>
	public struct Data
    {
		public Cosmicball.UnitData unit_data;
		public Cosmicball.GachaData gachaDara;
        public float establishment;
    }
}
