using System.Globalization;
using LitJson;

namespace ElveVia.Extension
{
	/// <summary>
	/// Reading values of LitJson's JsonData. Numbers given as text are read too; a value of another kind gives
	/// the default (0, false, null).
	/// </summary>
	public static class JsonDataExtension
	{
		public static int GetInt(this JsonData data)
		{
			if (data == null) return 0;
			if (data.IsInt) return (int)data;
			if (data.IsLong) return (int)(long)data;
			if (data.IsDouble) return (int)(double)data;
			int value;
			if (data.IsString && int.TryParse((string)data, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) return value;
			return 0;
		}

		public static string GetString(this JsonData data)
		{
			if (data == null) return null;
			return data.IsString ? (string)data : data.ToString();
		}

		public static bool GetBoolean(this JsonData data)
		{
			if (data == null) return false;
			if (data.IsBoolean) return (bool)data;
			if (data.IsInt) return (int)data != 0;
			bool value;
			return data.IsString && bool.TryParse((string)data, out value) && value;
		}

		/// <summary>
		/// True when the object has that key.
		/// </summary>
		public static bool Contains(this JsonData data, string key)
		{
			return data != null && data.IsObject && data.ContainsKey(key);
		}
	}
}
