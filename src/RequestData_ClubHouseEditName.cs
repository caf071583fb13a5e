/// <summary>
/// クラブ名変更 リクエスト (clubhouse/EditName)
/// </summary>
[DWRequestPacket]
public class RequestData_ClubHouseEditName : _PKT<RequestData_ClubHouseEditName.KEY>
{
	/// <summary>
	/// name is key 0. Its ordinal is cast to int in the property's DWRequestKey attribute.
	/// </summary>
	public enum KEY
	{
		name,
	}

	public RequestData_ClubHouseEditName(string name)
	{
		this.@name = name;
	}

	[DWRequestKey((int)KEY.name, PackType.arrayH)]
	public string name { get; set; }
}
