/// <summary>
/// Label whose text colours are changed in a gradient (NGUI's UILabel).
/// </summary>
public class UILabelChangeColorGradient : UILabel
{
}
