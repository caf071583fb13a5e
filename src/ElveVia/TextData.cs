using System.Collections;
using UnityEngine;
using LitJson;

namespace ElveVia
{
	/// <summary>
	/// The game's text table: a JSON object of categories, each an object of texts by number
	/// ({"System": {"10105": "..."}}), read from the text asset Text/CosmicballText (the "Text" asset bundle,
	/// else Resources/Text/CosmicballText). GetText gives an empty text while no table is loaded or when the
	/// category or number is not in it.
	/// </summary>
	public class TextData : CMNBehaviour<TextData>
	{
		private const string TEXT_PATH = "Text/";
		private const string TEXT_FILE_NAME = "CosmicballText";

		private JsonData m_Data = null;

		/// <summary>
		/// Reads the table from Resources (path + fileName).
		/// </summary>
		public void Load(string path, string fileName)
		{
			SetData(Resources.Load(path + fileName, typeof(TextAsset)) as TextAsset);
		}

		/// <summary>
		/// Reads the table through CMNResources (the "Text" asset bundle once loaded, else Resources).
		/// </summary>
		public static IEnumerator LoadTextFile()
		{
			TextAsset file = null;
			yield return CMNResources.yieldLoad(Instance, TEXT_PATH + TEXT_FILE_NAME, typeof(TextAsset),
				(CMNResources.ReadData rd) => { file = rd.obj as TextAsset; });
			Instance.SetData(file);
		}

		private void SetData(TextAsset file)
		{
			if (file == null || string.IsNullOrEmpty(file.text))
			{
				CMNDebug.LogWarning("TextData: no text table");
				return;
			}
			m_Data = JsonMapper.ToObject(file.text);
		}

		/// <summary>
		/// The loaded table, null while none is loaded.
		/// </summary>
		public static JsonData GetText()
		{
			return IsExist ? Instance.m_Data : null;
		}

		/// <summary>
		/// The text of that category and number; empty when it is not in the table.
		/// </summary>
		public static string GetText(string category, int id)
		{
			JsonData data = GetText();
			if (data == null || category == null || !data.IsObject || !data.ContainsKey(category))
			{
				return string.Empty;
			}
			JsonData texts = data[category];
			string key = id.ToString();
			if (texts == null || !texts.IsObject || !texts.ContainsKey(key) || texts[key] == null)
			{
				return string.Empty;
			}
			return texts[key].IsString ? (string)texts[key] : texts[key].ToString();
		}
	}
}
