// Stand-in for the Lobi SDK (Kayac.Lobi.SDK): LobiCoreAPIBridge, account calls, answering as a device without the Lobi service.
using UnityEngine;

namespace Kayac.Lobi.SDK
{
	/// <summary>
	/// The Lobi service cannot be reached: each request is answered at once with an error message,
	/// sent (like every Lobi answer) to the named method of the named game object.
	/// </summary>
	public static class LobiCoreAPIBridge
	{
		public static void SignupWithBaseName(string gameObjectName, string callbackMethodName, string baseName)
		{
			Answer(gameObjectName, callbackMethodName, "sign-up");
		}

		public static void UpdateUserName(string gameObjectName, string callbackMethodName, string userName)
		{
			Answer(gameObjectName, callbackMethodName, "user name update");
		}

		static void Answer(string gameObjectName, string callbackMethodName, string request)
		{
			string message = "error: Lobi " + request + " failed: the Lobi service is not available";
			Debug.Log(message);
			GameObject receiver = GameObject.Find(gameObjectName);
			if (receiver != null)
			{
				receiver.SendMessage(callbackMethodName, message, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
