using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using ElveVia;

public class HttpRequestManager : CMNBehaviour<HttpRequestManager> {

  const float DUMMY_REQUEST_WAIT_TIME = 0.3f;

  public int maxRequestNum                =   2;                      //!< 最大同時送信数
  string m_AuthToken                      =   string.Empty;           //!< 認証トークン
  Requester[] m_Requester                 =   null;                   //!< リクエスト本体
  Queue<RequestParams> m_RequestQueue     =   null;                   //!< リクエストキュー
  string m_RequestIdBase                  =   string.Empty;           //!< RequestID取得用
  int m_RequestIdSeq                      =   0;                      //!< RequestID取得用
  public static int RequestQueueCount { get {return CMNBehaviour<HttpRequestManager>.Instance.m_RequestQueue != null ? CMNBehaviour<HttpRequestManager>.Instance.m_RequestQueue.Count : 0; } }

  uint m_UserId                           =   0;
  public static uint UserId {
    get { return CMNBehaviour<HttpRequestManager>.Instance != null ? CMNBehaviour<HttpRequestManager>.Instance.m_UserId : 0; } 
    set { if ( CMNBehaviour<HttpRequestManager>.Instance != null ) { CMNBehaviour<HttpRequestManager>.Instance.m_UserId = value; } }
  }
  public static string AuthToken {
    get { return CMNBehaviour<HttpRequestManager>.Instance != null ? CMNBehaviour<HttpRequestManager>.Instance.m_AuthToken : string.Empty; }
    set { if ( CMNBehaviour<HttpRequestManager>.Instance != null ) { CMNBehaviour<HttpRequestManager>.Instance.m_AuthToken = value; } }
  }
  public static Func<HttpMsgPackRequest, Action<HttpMsgPackRequest> , bool> ErrorResponse {
    set { m_ErrorResponse = value; }
  }
  private static Func<HttpMsgPackRequest, Action<HttpMsgPackRequest>, bool> m_ErrorResponse = null;

#region LIST
  public static void Request( HttpRequest request , object param , Action< HttpMsgPackRequest > callback = null ) {
    Request( request.action , param , callback , request.indicator , request.retry , request.check_error ); 
  }
  public static void Request( string action , object param , Action< HttpMsgPackRequest > callback = null , IndicatorType indicator = IndicatorType.Normal , bool retry = true , bool check_error = true ) {
    if ( indicator != IndicatorType.Hide ) {
      ShowConnecting( indicator );
    }

    if ( m_ForcingDummyRequest == true ) {
      m_ForcingDummyRequest = false;
    }
    
    Requester requester = CMNBehaviour<HttpRequestManager>.Instance.GetEnableRequester();    
    if ( requester != null ) {
      requester.indicator = indicator;
      requester.retry = retry;
      requester.check_error = check_error;
      CMNBehaviour<HttpRequestManager>.Instance.StartCoroutine( CMNBehaviour<HttpRequestManager>.Instance.RequestCore( requester , action , param , callback ) );
    } else {
      RequestParams dat = new RequestParams();
      dat.action      = action;
      dat.param       = param;
      dat.callback    = callback;
      dat.indicator   = indicator;
      dat.retry       = retry;
      dat.check_error = check_error;
      CMNBehaviour<HttpRequestManager>.Instance.PushRequestQueue( dat );
    }
  }

  IEnumerator RequestCore( Requester req , string action , object param , Action<HttpMsgPackRequest> callback ) {

    req.used = true;
    yield return StartCoroutine( req.requester.Request( action , param , req.retry ) );
    try{
      bool isError = false;
      if ( m_ErrorResponse != null && req.check_error == true ) {
        isError = m_ErrorResponse( req.requester , callback );
      }
      if ( callback != null && isError == false ) {
        callback( req.requester );
      }
    } catch ( Exception e ) {
      CMNDebug.LogError( e.Message + "\n" + e.StackTrace );
    }
    req.used = false;

    // 待ちがあった場合は再送
    if ( m_RequestQueue != null && 0 < m_RequestQueue.Count ) {
      RequestParams tmp = m_RequestQueue.Dequeue();
      if ( req.indicator != IndicatorType.Hide && tmp.indicator == IndicatorType.Hide ) {
        HideConnecting();
      }
      // Sent on the freed requester: through Request it would be queued again behind the others still waiting.
      if ( tmp.indicator != IndicatorType.Hide ) {
        ShowConnecting( tmp.indicator );
      }
      req.indicator   = tmp.indicator;
      req.retry       = tmp.retry;
      req.check_error = tmp.check_error;
      StartCoroutine( RequestCore( req , tmp.action , tmp.param , tmp.callback ) );
    } else {
      if ( req.indicator != IndicatorType.Hide ) {
        HideConnecting();
      }
    }
  }

  public static void PollingRequest( HttpRequest request , float wait_time , Func<object> request_callback , Action<HttpMsgPackRequest> response_callback = null ) {
    CMNBehaviour<HttpRequestManager>.Instance.StartCoroutine( CMNBehaviour<HttpRequestManager>.Instance.PollingCore( request.action , wait_time , request_callback , response_callback , request.indicator , request.retry , request.check_error ) );
  }
  public static void PollingRequest( string action , float wait_time , Func<object> request_callback , Action<HttpMsgPackRequest> response_callback = null , IndicatorType indicator = IndicatorType.Normal , bool retry = true , bool check_error = true ) {
    CMNBehaviour<HttpRequestManager>.Instance.StartCoroutine( CMNBehaviour<HttpRequestManager>.Instance.PollingCore( action , wait_time , request_callback , response_callback , indicator , retry , check_error ) );
  }
  private IEnumerator PollingCore( string action , float wait_time , Func<object> request_callback , Action<HttpMsgPackRequest> response_callback = null , IndicatorType indicator = IndicatorType.Normal , bool retry = true , bool check_error = true ) {
    PollingRequest request = null;
    if ( request_callback != null ) {
      request = (PollingRequest)request_callback();
    }
    if ( request != null ) {
      if ( request.param != null ) {
        while ( true ) {
          // キャンセルチェック
          if ( request.isFinish == true ) {
            yield break;
          }
          // リクエスト投げる
          if ( request.isRequest == false ) {
            Request( action , request.param , response_callback , indicator , retry , check_error );
            request.isRequest = true;
          }
          // レスポンスまで待つ
          while ( request.isRequest == true ) {
            yield return null;
          }
          // キャンセルチェック
          if ( request.isFinish == true ) {
            yield break;
          }
          // 待ち時間待つ
          float deltaTime = 0.0f;
          while( deltaTime < wait_time ) {
            deltaTime = deltaTime + Time.deltaTime;
            yield return null;
          }
          yield return null;
        }
      }
    }
  }
#endregion

  class RequestParams {
    public string                       action;           //!< リクエスタ
    public object                       param;          //!< リクエスト
    public Action<HttpMsgPackRequest>   callback;       //!< 受け取る側で渡したコールバック
    public IndicatorType                indicator;
    public bool                         retry;
    public bool                         check_error;
  }

  class Requester {
    public HttpMsgPackRequest requester   =   new HttpMsgPackRequest();   //!< リクエスタ
    public bool used                      =   false;    //!< リクエスト中はtrue
    public IndicatorType indicator        =   IndicatorType.Hide;
    public bool retry                     =   false;
    public bool check_error               =   true;
  }
  static bool m_ForcingDummyRequest = false;
  public static bool ForcingDummyRequest {
    set { m_ForcingDummyRequest = value; }
  }
#region CONNECTING
  static GameObject m_ConnectingObject = null;
  public static GameObject ConnectingObject {
    get { return m_ConnectingObject; }
    set { m_ConnectingObject = value; }
  }
  static ConnectingGadget m_Connecting = null;
  public static void ShowConnecting( IndicatorType indicator = IndicatorType.Normal , string text = "" ) { 	//!< 通信中表示
    m_ConnectingObject.SafeActive( true );
    if ( m_Connecting == null ) {
      m_Connecting = m_ConnectingObject.GetComponent<ConnectingGadget>();
    }

    if ( m_Connecting != null ) {
      m_Connecting.Show( indicator , text );
    }
  }
  public static void HideConnecting() { 	                                             //!< 通信中非表示
    if ( m_Connecting != null ) {
      m_Connecting.Hide();
    }
  }
#endregion

  protected override void Awake() {
    base.Awake();
    m_Requester     = new Requester[ maxRequestNum ];
    m_RequestIdBase = System.Guid.NewGuid().ToString();
    m_RequestIdSeq  = 1;

    for ( int i = 0 ; i < maxRequestNum ; i++ ) {
      m_Requester[i]  = new Requester();
      m_Requester[i].requester.createHeaderEvent += SetHeaderCallback;
    }
  }

  Requester GetEnableRequester() {
    if ( m_RequestQueue != null && 0 < m_RequestQueue.Count ) {
      return null;
    }

    for ( int i = 0 ; i < maxRequestNum ; i++ ) {
      if ( m_Requester[i].used == false ) {
        return m_Requester[i];
      }
    }
    return null;
  }
  void PushRequestQueue( RequestParams param ) {
    if ( m_RequestQueue == null ) {
      m_RequestQueue = new Queue<RequestParams>();
    }
    m_RequestQueue.Enqueue( param );
  }

  #region HEADERS
  void SetHeaderCallback( Dictionary<string , string> headers ) {
    if ( m_UserId != 0 ) {
      headers["User-Id"] = m_UserId.ToString();
    }
    headers[ "Auth-Token" ]    = m_AuthToken;
    headers[ "Request-Id" ]    = string.Format( "{0}-{1}" , m_RequestIdBase , m_RequestIdSeq++ );
    headers["app-version"]    = ApplicationSetting.MasterVersion.ToString();
    headers["version-folder"] = CMNResources.GetVersionFolder();
#if UNITY_EDITOR
    string platform = "none";
#elif UNITY_ANDROID
    string platform = "android";
#elif UNITY_IOS
    string platform = "ios";
#else
    string platform = "none";
#endif
    headers[ "platform-os" ] = platform;
	}
  #endregion

}
