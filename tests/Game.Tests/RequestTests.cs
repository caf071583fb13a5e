using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Threading;
using ElveVia;
using MsgPack;
using UnityEngine;
using Xunit;

/// <summary>Job 3: requests through HttpRequestManager and HttpMsgPackRequest, and the packets they carry.</summary>
public class RequestTests : GameTest
{
	readonly GameObject m_Connecting;
	HttpListener m_Listener;

	public RequestTests()
	{
		// The connecting indicator AppSystem makes from its prefab; no error hook of a scene.
		m_Connecting = new GameObject("Connecting");
		m_Connecting.AddComponent<ConnectingGadget>();
		HttpRequestManager.ConnectingObject = m_Connecting;
		HttpRequestManager.ErrorResponse = null;
	}

	public override void Dispose()
	{
		if (m_Listener != null) m_Listener.Close();
		HttpRequestManager.ConnectingObject = null;
		base.Dispose();
	}

	/// <summary>A server on a free port answering each POST with the given status (0: never) and, if given, RESPONSE-CODE; keeps the request headers.</summary>
	List<NameValueCollection> Serve(int status, string responseCode)
	{
		var headers = new List<NameValueCollection>();
		int port = FreePort();
		m_Listener = new HttpListener();
		m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		m_Listener.Start();
		new Thread(() => {
			try {
				while (true) {
					HttpListenerContext c = m_Listener.GetContext();
					lock (headers) headers.Add(c.Request.Headers);
					if (status == 0) continue;
					c.Response.StatusCode = status;
					if (responseCode != null) c.Response.Headers["RESPONSE-CODE"] = responseCode;
					c.Response.OutputStream.Write(new byte[] { 0x80 }, 0, 1);
					c.Response.Close();
				}
			} catch (HttpListenerException) { } catch (System.ObjectDisposedException) { }
		}) { IsBackground = true }.Start();
		PointNetworkAt("http://127.0.0.1:" + port + "/");
		return headers;
	}

	static HttpMsgPackRequest RequestAndWait(HttpRequest request, object param)
	{
		HttpMsgPackRequest response = null;
		HttpRequestManager.Request(request, param, r => response = r);
		Assert.True(StepUntil(() => response != null, 300));
		return response;
	}

	[Fact]
	public void RequestToTheServerStandInCallsBackWithSuccess()
	{
		StartServer();
		HttpMsgPackRequest response = null;
		HttpRequestManager.Request(HttpRequestDefine.LOGIN_AUTH, new RequestData_LoginAuth { pass_phrase = "p" }, r => response = r);
		Assert.True(m_Connecting.activeSelf);

		Assert.True(StepUntil(() => response != null, 300));
		Assert.True(response.isSuccess);
		Assert.Equal(HttpResponse.CODE_SUCCESS, response.ResponseCode);
		Assert.True(response.GetResponseData<ResponseData_LoginAuth>().isSuccess);
		Assert.False(m_Connecting.activeSelf);
	}

	[Fact]
	public void NothingListeningGivesTheNetworkErrorCode()
	{
		PointNetworkAt("http://127.0.0.1:" + FreePort() + "/");
		HttpMsgPackRequest response = RequestAndWait(HttpRequestDefine.LOGIN_AUTH, new RequestData_LoginAuth());

		Assert.False(response.isSuccess);
		Assert.Equal(HttpResponse.CODE_NETWORK_ERROR, response.ResponseCode);
		Assert.Equal(HttpResponse.CODE_NETWORK_ERROR, response.DetailResponseCode);
	}

	[Theory]
	[InlineData(401, HttpResponse.CODE_401)]
	[InlineData(503, -1)]
	[InlineData(200, -1)]
	public void StatusOrMissingResponseCodeGiveTheCode(int status, int expected)
	{
		var served = Serve(status, null);
		HttpMsgPackRequest response = RequestAndWait(HttpRequestDefine.LOGIN_AUTH, new RequestData_LoginAuth());

		Assert.Single(served);
		Assert.Equal(expected, response.ResponseCode);
		Assert.False(response.isSuccess);
	}

	[Fact]
	public void NoAnswerWithinTheTimeoutEndsTheRequestWithoutSuccess()
	{
		Serve(0, null);
		EngineLoop.WaitForWebRequests = false;
		NetworkSetting.Instance.timeout = 1f;
		try {
			HttpMsgPackRequest response = RequestAndWait(HttpRequestDefine.LOGIN_AUTH, new RequestData_LoginAuth());
			Assert.False(response.isSuccess);
			Assert.Equal(-1, response.ResponseCode);
		} finally {
			EngineLoop.WaitForWebRequests = true;
			CMNScriptableObject<NetworkSetting>.ClearInstance();
		}
	}

	[Fact]
	public void RequestsCarryUserTokenVersionAndOwnRequestId()
	{
		List<NameValueCollection> headers = Serve(200, "1");
		HttpRequestManager.UserId = 7;
		HttpRequestManager.AuthToken = "token";
		RequestAndWait(HttpRequestDefine.LOGIN_AUTH, new RequestData_LoginAuth());
		RequestAndWait(HttpRequestDefine.LOGIN_AUTH, new RequestData_LoginAuth());

		Assert.Equal("7", headers[0]["User-Id"]);
		Assert.Equal("token", headers[0]["Auth-Token"]);
		Assert.Equal(ApplicationSetting.MasterVersion.ToString(), headers[0]["app-version"]);
		Assert.NotEqual(headers[0]["Request-Id"], headers[1]["Request-Id"]);
	}

	[Fact]
	public void RequestsBeyondMaxRequestNumWaitInTheQueueAndAllAreAnswered()
	{
		StartServer();
		var answered = new List<int>();
		int count = HttpRequestManager.Instance.maxRequestNum + 2;
		for (int i = 0; i < count; i++) {
			int n = i;
			HttpRequestManager.Request(HttpRequestDefine.LOGIN_AUTH, new RequestData_LoginAuth(), r => answered.Add(n));
		}
		Assert.Equal(2, HttpRequestManager.RequestQueueCount);

		Assert.True(StepUntil(() => answered.Count == count, 300));
		Assert.Equal(0, HttpRequestManager.RequestQueueCount);
	}

	[Fact]
	public void PollingRepeatsUntilFinished()
	{
		StartServer();
		var polling = new PollingRequest(new RequestData_LoginAuth(), false);
		int responses = 0;
		HttpRequestManager.PollingRequest(HttpRequestDefine.LOGIN_AUTH, 0.1f, () => polling, r => {
			polling.isRequest = false;
			polling.isFinish = ++responses == 3;
		});

		Assert.True(StepUntil(() => responses == 3, 300));
		EngineLoop.Step(30);
		Assert.Equal(3, responses);
	}

	[Fact]
	public void PacketsAreCarriedByKeyIndex()
	{
		byte[] packed = new ObjectPacker().Pack(new RequestData_TrainingGoTraining(4, 9, new[] { 2, 3 }));
		object[] array = (object[])new BoxingPacker().Unpack(packed);
		Assert.Equal(4, System.Convert.ToInt32(array[0]));
		Assert.Equal(9, System.Convert.ToInt32(array[1]));
		Assert.Equal(2, ((object[])array[2]).Length);

		var sent = new ResponseData_TrainingGoTraining { team_id = 5, complete_sec = 60, game_money = 300 };
		var back = new ObjectPacker().Unpack<ResponseData_TrainingGoTraining>(new ObjectPacker().Pack(sent));
		Assert.Equal(5, back.team_id);
		Assert.Equal(60, back.complete_sec);
		Assert.Equal(300, back.game_money);
		// The server stand-in answers with a map by name.
		byte[] map = new BoxingPacker().Pack(new Hashtable { { "response_code", 1 } });
		Assert.True(new ObjectPacker().Unpack<ResponseData_TrainingGoTraining>(map).isSuccess);
	}
}
