/// <summary>
/// サブチュートリアル既読 リクエスト (tutorial/SetSubTutorial)
/// </summary>
[DWRequestPacket]
public class RequestData_TutorialSetSubTutorial : _PKT<RequestData_TutorialSetSubTutorial.KEY>
{
	/// <summary>
	/// The single member type has value 0, which is the key used by the DWRequestKey attribute on
	/// the type property.
	/// </summary>
	public enum KEY
	{
		type,
	}

	public RequestData_TutorialSetSubTutorial(int type)
	{
		this.@type = type;
	}

	[DWRequestKey((int)KEY.type, PackType.arrayH)]
	public int type { get; set; }
}
