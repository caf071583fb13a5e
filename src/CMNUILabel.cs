/// <summary>
/// The game's label: NGUI's UILabel.
/// </summary>
public class CMNUILabel : UILabel
{
}
