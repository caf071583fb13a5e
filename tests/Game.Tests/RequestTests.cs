/*
 * Tests for the HTTP layer. Most cases send a LOGIN_AUTH packet through HttpRequestManager.Request
 * with a callback, step the engine until the callback receives its HttpMsgPackRequest, and then
 * check success, response code, headers or queue length against what the server side recorded. The
 * constructor loads the AppSystem prefab before each case, so the connecting indicator exists. The
 * last case packs packet classes with MsgPack directly, without any request.
 */
using System.Collections;
using System.Collections.Generic;
using MsgPack;
using ElveVia;
using UnityEngine;
using Xunit;

/// <summary>Requests through HttpRequestManager and HttpMsgPackRequest, and the packets they carry.</summary>
public class RequestTests : GameTest
{
	/// <summary>The system prefab puts up the connecting indicator that every request shows.</summary>
	public RequestTests() { CMNBehaviour<AppSystem>.LoadInstance("AppSystem", "Prefabs/Common/CmnAppSystem"); }

	static HttpMsgPackRequest RequestAndWait()
	{
		// The callback stores the finished request; the wait allows at most 300 steps.
		HttpMsgPackRequest response = null;
		HttpRequestManager.Request(HttpRequestDefine.LOGIN_AUTH, new RequestData_LoginAuth(), r => response = r);
		Assert.True(StepUntil(() => response != null, 300));
		return response;
	}

	[Fact]
	public void RequestToTheServerStandInCallsBackWithSuccess()
	{
		StartServer();
		HttpMsgPackRequest response = null;
		HttpRequestManager.Request(HttpRequestDefine.LOGIN_AUTH, new RequestData_LoginAuth { pass_phrase = "p" }, r => response = r);
		// The indicator is already active right after the call, and it is hidden again once the
		// answer arrives.
		Assert.True(HttpRequestManager.ConnectingObject.activeSelf);

		Assert.True(StepUntil(() => response != null, 300));
		Assert.True(response.isSuccess);
		Assert.Equal(HttpResponse.CODE_SUCCESS, response.ResponseCode);
		Assert.True(response.GetResponseData<ResponseData_LoginAuth>().isSuccess);
		Assert.False(HttpRequestManager.ConnectingObject.activeSelf);
	}

	[Fact]
	public void NothingListeningGivesTheNetworkErrorCode()
	{
		// The address points at a port from FreePort; both codes are expected to be
		// CODE_NETWORK_ERROR.
		PointNetworkAt("http://127.0.0.1:" + FreePort() + "/");
		HttpMsgPackRequest response = RequestAndWait();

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
		Server.Status = status;
		// With the answer's code given as 0, a 401 status yields CODE_401, while 503 and even 200
		// yield -1; none of them counts as success.
		Server.Answer("login/Auth", null, 0);
		HttpMsgPackRequest response = RequestAndWait();

		// Exactly one post is made, so a failed status is not sent again.
		Assert.Single(Server.Posts);
		Assert.Equal(expected, response.ResponseCode);
		Assert.False(response.isSuccess);
	}

	[Fact]
	public void NoAnswerWithinTheTimeoutEndsTheRequestWithoutSuccess()
	{
		Server.Status = 0;
		EngineLoop.WaitForWebRequests = false;
		// A one-second timeout ends the unanswered request within the 300 steps, with the same
		// network error code as when nothing is listening.
		NetworkSetting.Instance.timeout = 1f;
		HttpMsgPackRequest response = RequestAndWait();
		Assert.False(response.isSuccess);
		Assert.Equal(HttpResponse.CODE_NETWORK_ERROR, response.ResponseCode);
	}

	[Fact]
	public void RequestsCarryUserTokenVersionAndOwnRequestId()
	{
		HttpRequestManager.UserId = 7;
		HttpRequestManager.AuthToken = "token";
		RequestAndWait();
		RequestAndWait();

		var headers = Server.Headers;
		Assert.Equal("7", headers[0]["User-Id"]);
		Assert.Equal("token", headers[0]["Auth-Token"]);
		Assert.Equal(ApplicationSetting.MasterVersion.ToString(), headers[0]["app-version"]);
		// Each request carries its own Request-Id, so two requests in a row differ.
		Assert.NotEqual(headers[0]["Request-Id"], headers[1]["Request-Id"]);
	}

	[Fact]
	public void RequestsBeyondMaxRequestNumWaitInTheQueueAndAllAreAnswered()
	{
		var answered = new List<int>();
		// Two more requests than maxRequestNum are started, so exactly two are expected to wait.
		int count = HttpRequestManager.Instance.maxRequestNum + 2;
		for (int i = 0; i < count; i++) {
			int n = i;
			HttpRequestManager.Request(HttpRequestDefine.LOGIN_AUTH, new RequestData_LoginAuth(), r => answered.Add(n));
		}
		// Checked straight after the calls, without stepping, so queueing happens when Request is
		// called.
		Assert.Equal(2, HttpRequestManager.RequestQueueCount);

		Assert.True(StepUntil(() => answered.Count == count, 300));
		Assert.Equal(0, HttpRequestManager.RequestQueueCount);
	}

	[Fact]
	public void PollingRepeatsUntilFinished()
	{
		var polling = new PollingRequest(new RequestData_LoginAuth(), false);
		int responses = 0;
		// The factory gives back the same polling object every time; the callback clears isRequest
		// and sets isFinish on the third response.
		HttpRequestManager.PollingRequest(HttpRequestDefine.LOGIN_AUTH, 0.1f, () => polling, r => {
			polling.isRequest = false;
			polling.isFinish = ++responses == 3;
		});

		Assert.True(StepUntil(() => responses == 3, 300));
		// Thirty more steps bring no fourth response once isFinish is set.
		EngineLoop.Step(30);
		Assert.Equal(3, responses);
	}

	/// The packet classes carry each member at its key index, and read a map-form answer by name.
	[Fact]
	public void PacketsAreCarriedByKeyIndex()
	{
		// The request's constructor values 4, 9 and {2,3} come back as array elements 0, 1 and 2
		// in that order.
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
		// A map keyed by name with response_code 1 is read into the class, and isSuccess is then
		// true.
		byte[] map = new BoxingPacker().Pack(new Hashtable { { "response_code", 1 } });
		Assert.True(new ObjectPacker().Unpack<ResponseData_TrainingGoTraining>(map).isSuccess);
	}
}
