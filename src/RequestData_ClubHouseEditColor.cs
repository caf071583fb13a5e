/*
 * Packet carrying a Unity Color for the club colour. UnityEngine is imported only for that Color
 * type.
 */
using UnityEngine;

/// <summary>
/// クラブカラー変更 リクエスト (clubhouse/EditColor)
/// </summary>
[DWRequestPacket]
public class RequestData_ClubHouseEditColor : _PKT<RequestData_ClubHouseEditColor.KEY>
{
	public enum KEY
	{
		color,
	}

	public RequestData_ClubHouseEditColor(Color color)
	{
		this.@color = color;
	}

	[DWRequestKey((int)KEY.color, PackType.arrayH)]
	public Color color { get; set; }
}
