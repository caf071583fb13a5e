/*
 * Plays a success or great-success animation, then after a short wait runs a callback and closes
 * itself. SetData resets the state, sets both labels, activates one of the two objects and plays
 * its animation once. Update then polls until that animation stops, counts the time since, and
 * once it passes the wait fires the callback a single time and closes the window.
 */
using UnityEngine;
using ElveVia;

public class ResultSuccessController : AppWindowBase 
{
    #region Member Propertyes
    // 成功アニメーション再生オブジェクト
	[SerializeField, DisplayName("通常成功状態オブジェクト")] private GameObject m_ObjectSuccess;
	[SerializeField, DisplayName("大成功状態オブジェクト")] private GameObject m_ObjectGreatSuccess;
	// 成功後の遷移時間
	[SerializeField, DisplayName("大成功状態が再生終わってから次に遷移するまでの時間")] private float m_GreatSuccessWaitSec = 0.5f;
	[SerializeField, DisplayName("通常成功状態が再生終わってから次に遷移するまでの時間")] private float m_SuccessWaitSec = 0.5f;
	// 成功ステートの表示Label
	[SerializeField, DisplayName("通常成功のLabel")] private CMNUILabel m_LabelSuccess;
	[SerializeField, DisplayName("大成功状態のLabel")] private CMNUILabel m_LabelGreatSuccess;
    #endregion

    #region Private & Protected propertyes
    // ボタンコールバック
	private System.Action								m_FuncButton;
    // 現在実行中のアニメーション
    private Animation          							m_CurrentAnimation;
    // 大成功なのか
	private bool 										m_isGreatSuccess;
	// 再生終わり時間
	private float 										m_AnimationEndSec = -1.0f;
	// 実行終了
	private bool 										m_EndExec = false;
    #endregion

    #region Menber Methods
    /// <summary>
    /// Resets timing and end state so the window can be reused; the great-success sound plays only
    /// in that branch.
    /// </summary>
    public void SetData( bool isGreateSuccess , System.Action func)
	{
		SettingWidget(string.Empty,string.Empty);
		m_FuncButton = func;
		m_isGreatSuccess = isGreateSuccess;
		m_AnimationEndSec = -1.0f;
		m_EndExec = false;

		// テキスト割り当て
		m_LabelGreatSuccess.SafeText( TextData.GetText("ClubHouse", 30600));
		m_LabelSuccess.SafeText( TextData.GetText("ClubHouse", 30601));

		if(isGreateSuccess){
			if(m_ObjectGreatSuccess != null){
				SEPlayer.PlayOneShot("se_059_result_success");
                m_ObjectGreatSuccess.SetActive(true);
                m_CurrentAnimation = m_ObjectGreatSuccess.animation;
			}
			m_ObjectSuccess.SafeActive(false);
		}else{
			if(m_ObjectSuccess != null){
                m_ObjectSuccess.SetActive(true);
                m_CurrentAnimation = m_ObjectSuccess.animation;
			}
			m_ObjectGreatSuccess.SafeActive(false);
		}

        if (m_CurrentAnimation != null)
        {
            m_CurrentAnimation.Play();
            m_CurrentAnimation.wrapMode = WrapMode.Once;
        }
	}

    #endregion

    #region Private & Protected Methods
    // 更新
	protected void Update()
    {
		// 終わってる
		if(m_EndExec){
			return;
		}

		if(m_CurrentAnimation != null){
			if(!m_CurrentAnimation.isPlaying){
				// 終わった
				m_CurrentAnimation = null;
				m_AnimationEndSec = 0;
			}
		}
		// Counting starts at 0 on the frame the animation stops, and the check runs before
		// deltaTime is added. With a 0.5 s wait at 60 fps, the callback fires about 31 frames
		// later.
		if(m_AnimationEndSec >= 0){
			// 再生が終わってる
			// 指定時間のあとに終わる
			float waitSec = m_SuccessWaitSec;
            if (m_isGreatSuccess)
            {
                waitSec = m_SuccessWaitSec;
            }
            
			if(m_AnimationEndSec > waitSec){
				if(m_FuncButton != null){
					m_FuncButton();
				}
				// m_EndExec makes Update return early, so the callback and Close run only once.
				m_EndExec = true;
				Close(false);
			}

			m_AnimationEndSec += Time.deltaTime;
		}
	}

    public void OnClickReturn() { }
    #endregion
}
