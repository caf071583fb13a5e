/// <summary>
/// Constant pairs of layer name strings and layer index integers, in ascending index order from 0
/// to 30; indices not listed are skipped.
/// </summary>
public static class LayerName
{
	/// <summary>
	/// Each string is paired with the int below it. As a bitmask a layer is 1 shifted by its index,
	/// so iUI gives 1 &lt;&lt; 5 = 32.
	/// </summary>
	public const string sDefault = "Default";

	public const int iDefault = 0;

	public const string sTransparentFX = "TransparentFX";

	public const int iTransparentFX = 1;

	public const string sIgnoreRaycast = "IgnoreRaycast";

	public const int iIgnoreRaycast = 2;

	public const string sWater = "Water";

	public const int iWater = 4;

	public const string sUI = "UI";

	public const int iUI = 5;

	public const string sBG = "BG";

	public const int iBG = 10;

	public const string s3D = "3D";

	public const int i3D = 13;

	public const string sBall = "Ball";

	public const int iBall = 14;

	public const string sStage = "Stage";

	public const int iStage = 15;

	public const string sStageBase = "StageBase";

	public const int iStageBase = 16;

	public const string sUnit = "Unit";

	public const int iUnit = 17;

	public const string sBattleEffect = "BattleEffect";

	public const int iBattleEffect = 18;

	public const string s2D = "2D";

	public const int i2D = 19;

	public const string sBattleOuterWall = "BattleOuterWall";

	public const int iBattleOuterWall = 20;

	public const string sCosmoField = "CosmoField";

	public const int iCosmoField = 21;

	public const string sFront = "Front";

	public const int iFront = 23;

	public const string sFade = "Fade";

	public const int iFade = 27;

	public const string sAppSystem = "AppSystem";

	/// <summary>
	/// This is the highest index listed. Unity layer indices run from 0 through 31, so a mask fits
	/// in an int.
	/// </summary>
	public const int iAppSystem = 30;
}
