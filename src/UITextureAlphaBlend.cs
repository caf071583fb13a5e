using UnityEngine;

/// <summary>
/// UITexture drawn with a second texture holding its alpha: the texture at the same path with
/// ALPHA_TEXTURE_SUFFIX added.
/// </summary>
public class UITextureAlphaBlend : UITexture
{
	public const string ALPHA_TEXTURE_SUFFIX = "_alpha";

	[SerializeField]
	private Texture mAlphaTexture;

	public Texture alphaTexture
	{
		get { return mAlphaTexture; }
		set
		{
			if (mAlphaTexture != value)
			{
				mAlphaTexture = value;
				if (material != null)
				{
					material.SetTexture("_AlphaTex", value);
				}
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// Sets the colour texture and its alpha texture together.
	/// </summary>
	public void SetTexture(Texture2D tex, Texture2D alpha)
	{
		mainTexture = tex;
		if (material != null)
		{
			material.mainTexture = tex;
		}
		alphaTexture = alpha;
	}
}
