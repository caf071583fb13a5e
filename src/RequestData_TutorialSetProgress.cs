/// <summary>
/// チュートリアル進行 リクエスト (tutorial/SetProgress)
/// </summary>
[DWRequestPacket]
public class RequestData_TutorialSetProgress : _PKT<RequestData_TutorialSetProgress.KEY>
{
	/// <summary>
	/// The single member item_id has value 0, which is the key used by the DWRequestKey attribute
	/// on the item_id property.
	/// </summary>
	public enum KEY
	{
		item_id,
	}

	public RequestData_TutorialSetProgress(int item_id)
	{
		this.@item_id = item_id;
	}

	[DWRequestKey((int)KEY.item_id, PackType.arrayH)]
	public int item_id { get; set; }
}
