/*
 * Sends one MessagePack-encoded POST for each run of the Request coroutine and keeps the outcome
 * for later reads. Request serializes the parameters and asks createHeaderEvent subscribers to
 * fill the shared header dictionary. It then polls the transfer once per frame and stores the
 * response code, the detail code and the body. Callers check isSuccess and read the body through
 * GetResponseData after the coroutine finishes; each new Request overwrites the previous results.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MsgPack;
using System.Runtime.Serialization;

public class HttpMsgPackRequest
{
	public delegate void CreateHeaderDelegate(Dictionary<string, string> headers);
	public event CreateHeaderDelegate createHeaderEvent {
		add { m_CreateHeaderDelegate += value; }
		remove { m_CreateHeaderDelegate -= value; }
	}
	
	protected byte[] m_responseData;
	protected CreateHeaderDelegate m_CreateHeaderDelegate;
	protected object m_NowRequestParams;
	protected bool m_NowRequestRetry;

	protected ObjectPacker m_objectPacker = new ObjectPacker();
	protected BoxingPacker m_boxingPacker = new BoxingPacker();
	/// <summary>
	/// Shared across requests: handlers add to the same dictionary on every call, so keys from
	/// earlier calls stay unless they are overwritten.
	/// </summary>
	protected Dictionary<string, string> m_headers = new Dictionary<string, string>();
	protected int m_responseCode = -1;
	protected int m_detailResponseCode = -1;
	protected string m_NowActionName = string.Empty;

	public string ActionName {
		get { return m_NowActionName; }
	}
	public object RequestParams {
		get { return m_NowRequestParams; }
	}
	public bool RequestRetry {
		get { return m_NowRequestRetry; }
	}
	public int ResponseCode {
		get { return m_responseCode; }
	}
	public int DetailResponseCode {
		get { return m_detailResponseCode; }
	}
	public virtual bool isSuccess {
		// Success needs both a body and a response code of exactly 1; any other code fails,
		// including -1 when the header is missing.
		get { return m_responseData != null && 1 == m_responseCode; }
	}

	public virtual T GetResponseData<T>()
	{
		if (m_responseData == null) {
			// With no body, returns an instance built without running any constructor, so every
			// field holds its default value.
			return (T)FormatterServices.GetUninitializedObject (typeof(T));
		}
		// Hashtable results go through the boxing packer; every other type is unpacked into T by
		// the object packer.
		if (typeof(T).Equals (typeof(Hashtable))) {
			return (T)(object)m_boxingPacker.Unpack (m_responseData);
		}
		return m_objectPacker.Unpack<T>(m_responseData);
	}

	public IEnumerator Request(string actionName, object requestParams, bool retry)
	{
		m_NowActionName = actionName;
		m_NowRequestParams = requestParams;
		m_NowRequestRetry = retry;
		byte[] postData = SerializeData(requestParams);
		string url = GetRequestUrl(actionName);
		m_CreateHeaderDelegate(m_headers);
  
		CMNDebug.Log("Requst: " + url);
		WWW www = new WWW(url, postData, m_headers);

		// The timer restarts whenever progress advances, so only a stall counts. With a 10-second
		// setting and progress stuck at 0.4 from 3 s, the loop stops at 13 s. A setting of zero or
		// less never times out.
		float timeout = Time.realtimeSinceStartup;
		float progress = 0.0f;
		bool timedOut = false;
		while (!www.isDone && www.error == null) {
			if (progress < www.progress) {
				progress = www.progress;
				timeout = Time.realtimeSinceStartup;
			} else if (Time.realtimeSinceStartup - timeout >= NetworkSetting.Instance.timeout && NetworkSetting.Instance.timeout > 0.0f) {
				timedOut = true;
				break;
			}
			
			yield return 0;
		}

		int response_code = -1;
		int detail_response_code = -1;
		if (timedOut) {
			// A stalled transfer is reported as a network error, as when the connection fails.
			detail_response_code = response_code = 10;
			CMNDebug.LogError("timeout: " + url);
		} else if (!string.IsNullOrEmpty(www.error)) {
			CMNDebug.Log (url);
			if (www.responseHeaders.ContainsKey ("STATUS")) {
				if (www.responseHeaders ["STATUS"].IndexOf ("401") > 0) {
					detail_response_code = response_code = 401;
				} else {
					CMNDebug.LogError(www.error);
				}
			} else {
				
				/** HTTPステータスが数値として取得できない場合は、
				 * エラーコードを10(メンテナンス中)に変換する
				 **/
				string temp = www.error;
				temp = temp.Substring(0,3);
				int number = 0;
				// If the first three characters of the error parse as a number, both codes stay
				// -1.
				if(int.TryParse(temp, out number) == false) {
					detail_response_code = response_code = 10;
				}

				CMNDebug.LogError(www.error);

			}
		} else {
			if (www.responseHeaders.ContainsKey ("RESPONSE-CODE")) {
				response_code = int.Parse (www.responseHeaders ["RESPONSE-CODE"]);
			} else {
				CMNDebug.LogWarning ("missing RESPONSE-CODE");
			}
			if (www.responseHeaders.ContainsKey ("DETAIL-RESPONSE-CODE")) {
				detail_response_code = int.Parse (www.responseHeaders ["DETAIL-RESPONSE-CODE"]);
			} else {
				CMNDebug.LogWarning ("missing DETAIL-RESPONSE-CODE");
			}
		}

		m_responseCode = response_code;
		m_detailResponseCode = detail_response_code;
		m_responseData = null;
		// The body is kept only when the transfer completed without an error; otherwise it is null
		// and isSuccess is false.
		if (!timedOut && string.IsNullOrEmpty (www.error)) {
			m_responseData = www.bytes;
		}
		
		www.Dispose();
	}

	protected byte[] SerializeData(object data)
	{
		if (data == null) {
			// A null parameter object is sent as a one-byte body instead of a packed payload.
			return new byte[]{
				1
			};
		}
		if(data is Hashtable){
			return m_boxingPacker.Pack(data);
		}
		return m_objectPacker.Pack(data);
	}

	public static string GetRequestUrl(string i_action){

		// Both URL builders append the action to a base URL from the active network info and
		// return an empty string when none is set.
		if (NetworkSetting.Instance.useNetworkInfo != null) {
			return NetworkSetting.Instance.useNetworkInfo.appUrl + i_action;
		}
		return string.Empty;
	}
	
	/// <summary>
	/// リソースURL
	/// </summary>
	public static string GetResourceUrl(string i_action){
		
		if (NetworkSetting.Instance.useNetworkInfo != null) {
			return NetworkSetting.Instance.useNetworkInfo.resUrl + i_action;
		}
		return string.Empty;
	}
}
