/*
 * Rescales its transform every LateUpdate so content laid out for a base screen of m_ScreenSizeX
 * by m_ScreenSizeY fits the current Screen size according to m_ScreenType. It also keeps the last
 * base-to-screen ratio, which GetScreenRate returns.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DWRoot3D : MonoBehaviour
{
	public enum SCREEN_TYPE
	{
		FIT_XY,
		FIT_X,
		FIT_Y,
		FIXED,
		FIT_XY_FIX_Z,
	};
	[UnityEngine.SerializeField, DisplayName("スクリーンタイプ")]
	public SCREEN_TYPE	m_ScreenType;

	private float 	m_ScreenRate = 0;

	[DisplayName("基本スクリーンサイズX"), UnityEngine.SerializeField]
	public float	m_ScreenSizeX = 960;
	[DisplayName("基本スクリーンサイズY"), UnityEngine.SerializeField]
	public float	m_ScreenSizeY = 640;

	public void Awake()
	{
	}

	public void LateUpdate()
	{
		//常に動いているよう("OnWillRenderObject"があるといいのですが)
		

		//基本幅
		float baseScreenW = m_ScreenSizeX;
		float baseScreenH = m_ScreenSizeY;
		
		Vector3 vecScale = Vector3.one;

		// FIXED resets the scale to one every frame and leaves m_ScreenRate unchanged.
		switch(m_ScreenType)
		{
			//固定
			case SCREEN_TYPE.FIXED:
			{
				break;
			}
			//X固定
			case SCREEN_TYPE.FIT_X:
			{
				// Example: base width 960 on a 480-wide screen gives rate 2 and scale 0.5; on a
				// screen 960 or wider the rate is at most 1 and the scale stays one.
				m_ScreenRate = baseScreenW / Screen.width;
				//拡大差ないならそのまま
				if(m_ScreenRate > 1.0f) vecScale = new Vector3(1.0f/m_ScreenRate, 1.0f/m_ScreenRate, 1.0f);
				break;
			}

			//Y固定
			case SCREEN_TYPE.FIT_Y:
			{
				m_ScreenRate = baseScreenH / Screen.height;
				//拡大差ないならそのまま
				if(m_ScreenRate > 1.0f) vecScale = new Vector3(1.0f/m_ScreenRate, 1.0f/m_ScreenRate, 1f);
				break;
			}
			
			//XY画面フィット:Z拡大して余白を消す
			case SCREEN_TYPE.FIT_XY_FIX_Z:
			{
				//横幅
				m_ScreenRate = baseScreenW / Screen.width;
				//縦幅
				float MscreenRateH = baseScreenH / Screen.height;

				//横幅基準がでかいので
				if(MscreenRateH > m_ScreenRate)
				{
				}
				else
				{
					//縦が基本
					float screenH = baseScreenH;
					if(screenH == 0) return;
					//スクリーン上での高さ(縦)
					float scrHeight = m_ScreenRate * Screen.height;
					// Example: base 960x640 on a 960x1280 screen gives width rate 1 and height
					// rate 0.5. Then scrHeight is 1280, s2 is 2, and x and y scale to 0.5 while z
					// stays 1.
					float s2 = scrHeight / screenH;
					if(s2 == 0) return;
					vecScale = new Vector3(1.0f/s2, 1.0f/s2, 1f);
				}
				break;
			}
			//XY画面フィット
			case SCREEN_TYPE.FIT_XY:
			default:
			{
				//横幅
				m_ScreenRate = baseScreenW / Screen.width;
				//縦幅
				float MscreenRateH = baseScreenH / Screen.height;

				//横幅基準がでかいので
				if(MscreenRateH > m_ScreenRate)
				{
				}
				else
				{
					//縦が基本
					float screenH = baseScreenH;
					if(screenH == 0) return;
					//スクリーン上での高さ(縦)
					float scrHeight = m_ScreenRate * Screen.height;
					float s2 = scrHeight / screenH;
					if(s2 == 0) return;
					// Same as FIT_XY_FIX_Z, except that dividing the whole vector also scales z by
					// 1/s2.
					vecScale /= s2;
				}
			}
			break;
		}

		//負数じゃ派壊れるので
		if(float.IsNaN(vecScale.y) || float.IsInfinity(vecScale.y) || float.IsNegativeInfinity(vecScale.y))
		{
			// A zero screen size makes the ratio infinite or NaN; the scale is then left as it
			// was.
			return;
		}
		
		//サイズの変更
		transform.localScale = vecScale;
	}

	public float GetScreenRate()
	{
		return m_ScreenRate;
	}
}
