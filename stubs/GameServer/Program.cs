// Stands in for the game's server: answers every action with success codes and a body read as defaults, or from a data file where a screen needs data; GET serves files of an optional folder.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.Json.Nodes;
using System.Threading;
using MessagePack;

namespace GameServer
{
	/// <summary>
	/// Usage: GameServer [port (8080)] [resource folder] [answers folder] ("" for a folder left out).
	/// POST to any path: the body must be one MessagePack value; the action path and the request as
	/// JSON go to stdout, and the answer is 200 with RESPONSE-CODE 1, DETAIL-RESPONSE-CODE 1 and the
	/// map {"response_code": 1} (the client's success code; every other member keeps its default).
	/// Where `<action>.json` (e.g. home/Init.json) stands in the answers folder, or else in the
	/// `answers` folder beside the program, the map is that JSON object keyed by the response class's
	/// field names, with its own response_code (in the body and both headers) or else 1.
	/// battle/WaitCommandPolling also hands back both players' commands of the turn (PutCommands).
	/// GET: the file at that path under the resource folder, else 404.
	/// </summary>
	public static class Program
	{
		const int CODE_SUCCESS = 1;

		static readonly byte[] s_ResponseBody = MessagePackSerializer.Serialize(
			new Dictionary<string, int> { { "response_code", CODE_SUCCESS } });

		static string s_ResourceRoot;
		static string[] s_AnswerRoots;
		/// <summary>The last battle/Command request of each battle, by its battle_id.</summary>
		static readonly ConcurrentDictionary<string, JsonNode> s_Commands = new ConcurrentDictionary<string, JsonNode>();

		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
			s_ResourceRoot = Folder(args, 1);
			s_AnswerRoots = Array.FindAll(new[] { Folder(args, 2), Path.Combine(AppContext.BaseDirectory, "answers") }, r => r != null);

			var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/" + (s_ResourceRoot != null ? " resources " + s_ResourceRoot : "")
				+ " answers " + string.Join(", ", s_AnswerRoots));
			while (true) {
				HttpListenerContext context = listener.GetContext();
				ThreadPool.QueueUserWorkItem(_ => Handle(context));
			}
		}

		static void Handle(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			HttpListenerResponse response = context.Response;
			string path = request.Url.AbsolutePath.TrimStart('/');
			try {
				if (request.HttpMethod == "POST") {
					HandleAction(path, request, response);
				} else {
					HandleResource(path, response);
				}
			} catch (Exception e) {
				Console.WriteLine("error " + path + ": " + e.Message);
				response.StatusCode = 500;
			}
			response.Close();
		}

		static void HandleAction(string path, HttpListenerRequest request, HttpListenerResponse response)
		{
			var body = new MemoryStream();
			request.InputStream.CopyTo(body);
			byte[] bytes = body.ToArray();
			string json;
			try {
				var reader = new MessagePackReader(bytes);
				reader.Skip();
				if (!reader.End) {
					throw new MessagePackSerializationException("data after the value");
				}
				json = MessagePackSerializer.ConvertToJson(bytes);
			} catch (Exception e) {
				Console.WriteLine("POST " + path + " bad body (" + bytes.Length + " bytes): " + e.Message);
				response.StatusCode = 400;
				return;
			}
			Console.WriteLine("POST " + path + " " + json);
			if (path == "battle/Command") {
				JsonNode posted = JsonNode.Parse(json);
				s_Commands[posted["battle_id"].ToJsonString()] = posted;
			}
			byte[] answer = Answer(path, out int code, path == "battle/WaitCommandPolling" ? body => PutCommands(body, json, request.Headers["User-Id"]) : null);
			response.StatusCode = 200;
			response.Headers["RESPONSE-CODE"] = code.ToString();
			response.Headers["DETAIL-RESPONSE-CODE"] = code.ToString();
			response.ContentType = "application/x-msgpack";
			response.ContentLength64 = answer.Length;
			response.OutputStream.Write(answer, 0, answer.Length);
		}

		/// <summary>The body of the action's data file (as edit leaves it), first found under the answers folders, else the default body; the code it answers.</summary>
		static byte[] Answer(string path, out int code, Action<JsonObject> edit = null)
		{
			code = CODE_SUCCESS;
			foreach (string root in s_AnswerRoots) {
				string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(path) + ".json"));
				if (file.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(file)) {
					JsonObject body = JsonNode.Parse(File.ReadAllText(file)).AsObject();
					body["response_code"] = code = (int?)body["response_code"] ?? CODE_SUCCESS;
					edit?.Invoke(body);
					string json = body.ToJsonString();
					Console.WriteLine("answer " + file + " " + json);
					return MessagePackSerializer.ConvertFromJson(json);
				}
			}
			return s_ResponseBody;
		}

		/// <summary>
		/// battle/WaitCommandPolling: get_data and the two commands of the turn that the player last posted to
		/// battle/Command for that battle, its own (user_id: the User-Id header's id) and the other player's of that
		/// turn from the file's `commands` (keyed by turn number); get_data false while the file has none for it.
		/// </summary>
		static void PutCommands(JsonObject body, string request, string userId)
		{
			s_Commands.TryGetValue(JsonNode.Parse(request)["battle_id"].ToJsonString(), out JsonNode posted);
			JsonNode other = posted != null ? body["commands"]?[posted["turn_num"].ToJsonString()] : null;
			body["get_data"] = other != null;
			body["commands"] = other != null ? new JsonArray(posted["command"].DeepClone(), other.DeepClone()) : null;
			if (other != null) {
				body["commands"][0]["user_id"] = uint.Parse(userId ?? "0");
			}
		}

		static string Folder(string[] args, int index)
		{
			return args.Length > index && args[index] != "" ? Path.TrimEndingDirectorySeparator(Path.GetFullPath(args[index])) : null;
		}

		static void HandleResource(string path, HttpListenerResponse response)
		{
			string file = s_ResourceRoot != null ? Path.GetFullPath(Path.Combine(s_ResourceRoot, Uri.UnescapeDataString(path))) : null;
			if (file == null || !file.StartsWith(s_ResourceRoot + Path.DirectorySeparatorChar) || !File.Exists(file)) {
				Console.WriteLine("GET " + path + " 404");
				response.StatusCode = 404;
				return;
			}
			Console.WriteLine("GET " + path + " 200");
			byte[] bytes = File.ReadAllBytes(file);
			response.StatusCode = 200;
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
		}
	}
}
