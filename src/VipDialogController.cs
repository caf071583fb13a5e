/*
 * Shows the player's VIP status in a dialog. RequestShopVipData asks the server for the data, and
 * a successful response passes the user's VIP data and the level table to SetData before opening
 * the window. SetData fills the level label, the amount remaining to the next level and the gauge.
 * It then builds a list of levels from the current one upward and shows the current level's
 * description. Tapping a list item calls back into OnClickListItem, which swaps in that level's
 * title and text.
 */
using UnityEngine;
using Cosmicball;
using ElveVia;

public class VipDialogController : AppWindowBase
{
	/// <summary>
	/// The vip level label.
	/// </summary>
	[SerializeField, DisplayName("現在のVIPレベル")]
	private CMNUILabel	m_VipLevelLabel;
	
	/// <summary>
	/// The next vip label.
	/// </summary>
	[SerializeField, DisplayName("次のレベルまで")]
	private CMNUILabel	m_NextVipLabel;
	
	/// <summary>
	/// The title label.
	/// </summary>
	[SerializeField, DisplayName("タイトル")]
	private CMNUILabel	m_TitleLabel;
	
	/// <summary>
	/// The content label.
	/// </summary>
	[SerializeField, DisplayName("内容")]
	private CMNUILabel 	m_ContentLabel;
	
	[SerializeField, DisplayName("バー")]
	private UIProgressBar		m_BarGauge;
	
	[SerializeField, DisplayName("ListItemAdapter")]
	private ListItemAdapter		m_Adapter;
	
	private UserVipData			m_UserData;
	private VipData[]			m_VipData;

	public VipDialogController() : base()	{}
	
	public void SetData(UserVipData data, VipData[] array)
	{
		SettingWidget(TextData.GetText("Caption", 400213), string.Empty);
		
		m_UserData = data;
		m_VipData = array;

		// Level 0 shows a fixed text instead of the number.
		if( data.level == 0 ) {
			m_VipLevelLabel.SafeText(TextData.GetText("Shop", 80906) );
		}
		else {
			m_VipLevelLabel.SafeText(data.level.ToString() );
		}
		// The remaining amount never goes below zero. For example, with next_value 500 and value
		// 320 the label shows "180"; with value 600 it shows "0".
		m_NextVipLabel.SafeText( (data.next_value > data.value) ? (data.next_value - data.value).ToString() : "0");
		m_BarGauge.value = data.GetValue();
		CreateList(false);
		SetText(m_UserData.level);
	}
	
	private void CreateList(bool clear = false)
	{
		if( m_Adapter != null ) {
			if( clear ) {
				m_Adapter.Clear();	
			}
			
			// Counts the table entries whose level is at or above the user's level.
			int length = (m_VipData != null ) ? m_VipData.Length : 0;
			int count = 0;
			for( int i = 0; i < length; i++ ) {
				if( m_UserData.level <= m_VipData[i].level ) {
					count++;
				}
			}
			if( count > 0 ) {
				VipDialogListItem.Data[] dataArray = new VipDialogListItem.Data[count];
				for( int i = 0; i < count; i++ ) {
					dataArray[i].onClickItem= OnClickListItem;
					// Entries are read starting at index m_UserData.level. This matches the
					// counted entries only when each entry's level equals its array index. For
					// example, user level 2 with levels 0 to 5 gives a count of 4 and reads
					// entries 2 to 5.
					dataArray[i].level		= m_VipData[i + m_UserData.level].level;
					dataArray[i].nowLevel	= ( m_UserData.level == m_VipData[i + m_UserData.level].level );
					// Only the first row, the user's own level, starts selected.
					dataArray[i].selected	= (i == 0);
				}
				m_Adapter.Create(dataArray);
			}
		}
	}
	
	public void SetText(int _level)
	{
		int length = ( m_VipData != null ) ? m_VipData.Length : 0;
		for( int i = 0; i < length; i++ ) {
			// Every entry is checked, so if a level appears twice the last match sets the labels.
			if( m_VipData[i].level == _level ) {
				m_ContentLabel.SafeText( m_VipData[i].text );
				if( _level == 0 ) {
					m_TitleLabel.SafeText( TextData.GetText("Shop", 80907) );
				}
				else {
					// Levels use thousands separators, so 1200 is shown as "1,200".
					m_TitleLabel.SafeText( CMNUtil.StrFormat(TextData.GetText("Shop", 80902), string.Format("{0:#,0}", _level)) );
				}
			}
		}
	}
	
	private int OnClickListItem(int _level)
	{
		SetText(_level);
		// Returning 0 makes VipDialogListItem.OnClickItem mark only the tapped row as selected.
		return 0;
	}

	/// <summary>
	/// VIP情報リクエスト.
	/// </summary>
	public void RequestShopVipData()
	{
		if( this.myAnimation != null ) {
			// Automatic playback is turned off before the request. The window is opened only after
			// the response arrives.
			this.myAnimation.playAutomatically = false;
		}

		HttpRequestManager.Request(HttpRequestDefine.SHOP_VIP_DATA, null, ResponseShopVipData);
	}
	
	/// <summary>
	/// VIP情報リクエストの応答.
	/// </summary>
	private void ResponseShopVipData(HttpMsgPackRequest response)
	{
		// Both the transport result and the response body must report success. Otherwise nothing
		// is shown and the dialog stays closed.
		if( response.isSuccess ) {
			ResponseData_VipData responseBody = response.GetResponseData<ResponseData_VipData>();
			if( responseBody != null && responseBody.isSuccess ) {
				CMNDebug.Log("成功 shop/VipData");
				SetData(responseBody.user_vip_data, responseBody.vip_data);
				this.Open();
				gameObject.SafeActive(true);
			}
		}
	}
}
