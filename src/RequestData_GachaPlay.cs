/// <summary>
/// ガチャ実行 リクエスト (gacha/Play)
/// </summary>
[DWRequestPacket]
public class RequestData_GachaPlay : _PKT<RequestData_GachaPlay.KEY>
{
	/// <summary>
	/// The keys run 0 to 3 in declaration order, gacha_schedule_id first and count last.
	/// DWRequestKey on each property receives these numbers, so the enum order must not change.
	/// </summary>
	public enum KEY
	{
		gacha_schedule_id,
		gacha_id,
		payment_id,
		count,
	}

	/// <summary>
	/// All four values go straight into their properties, and count is not range-checked here.
	/// </summary>
	public RequestData_GachaPlay(int gacha_schedule_id, int gacha_id, int payment_id, int count)
	{
		this.@gacha_schedule_id = gacha_schedule_id;
		this.@gacha_id = gacha_id;
		this.@payment_id = payment_id;
		this.@count = count;
	}

	[DWRequestKey((int)KEY.gacha_schedule_id, PackType.arrayH)]
	public int gacha_schedule_id { get; set; }

	[DWRequestKey((int)KEY.gacha_id, PackType.arrayH)]
	public int gacha_id { get; set; }

	[DWRequestKey((int)KEY.payment_id, PackType.arrayH)]
	public int payment_id { get; set; }

	[DWRequestKey((int)KEY.count, PackType.arrayH)]
	public int count { get; set; }
}
