/*
 * Registers which classes are saved, under which file name and whether they are encrypted,
 * together with a save directory and password. Static helpers read the singleton Instance and fall
 * back to an empty string, null or false when it is missing. The underscore-prefixed instance
 * properties and AddClass, RemoveClass and HasClass edit or query one asset directly.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// セーブデータ設定
/// </summary>
public class SaveDataSetting : CMNScriptableObject<SaveDataSetting>
{
	/// <summary>
	/// セーブデータディレクトリ
	/// </summary>
	[SerializeField]
	private string directory = string.Empty;
	public static string Directory
	{
		get
		{
			return ((Instance == null) ? string.Empty : Instance.directory);
		}
	}
	public string _Directory
	{
		get { return directory; }
		set { directory = value; }
	}

	/// <summary>
	/// 暗号のパスワード
	/// </summary>
	[SerializeField]
	private string password = string.Empty;
	public static string Password
	{
		get
		{
			return ((Instance == null) ? string.Empty : Instance.password);
		}
	}
	public string _Password
	{
		get { return password; }
		set { password = value; }
	}

	[Serializable]
	public class DataInfo
	{
		public string	classname;
		public string	filename;
		public bool		encryption;

		public DataInfo(string classname, string filename, bool encryption)
		{
			this.classname	= classname;
			this.filename	= filename;
			this.encryption	= encryption;
		}
	}

	/// <summary>
	/// クラス情報(クラス名)リスト
	/// </summary>
	[SerializeField]
	private List<DataInfo> dataList = new List<DataInfo>();
	public List<DataInfo> _DataList
	{
		get { return dataList; }
		set { dataList = value; }
	}

	/// <summary>
	/// 管理対象データ取得
	/// </summary>
	public static Type[] GetDataType()
	{
		if (Instance == null)
		{
			return null;
		}

		// Entries whose classname Type.GetType cannot resolve leave null in the array; the result
		// lines up index by index with GetFilename().
		Type[] types = new Type[Instance.dataList.Count];
		for (int i = 0, max = types.Length; i < max; ++i)
		{
			types[i] = Type.GetType(Instance.dataList[i].classname);
		}
		return types;
	}

	/// <summary>
	/// ファイル名取得
	/// </summary>
	public static string[] GetFilename()
	{
		if (Instance == null)
		{
			return null;
		}

		string[] names = new string[Instance.dataList.Count];

		for (int i = 0, max = names.Length; i < max; ++i )
		{
			names[i] = Instance.dataList[i].filename;
		}

		return names;
	}

	/// <summary>
	/// クラス名からファイル名取得
	/// </summary>
	/// <param name="classname">Classname.</param>
	public static string GetFilename(string classname)
	{
		if (Instance == null)
		{
			return null;
		}

		// The first entry with a matching classname wins, here and in the lookups that follow.
		foreach (var info in Instance.dataList)
		{
			if (info.classname == classname)
			{
				return info.filename;
			}
		}

		return null;
	}

	/// <summary>
	/// 指定したクラスが管理対象に必要かチェック
	/// </summary>
	/// <param name="classname">Classname.</param>
	public static bool Exist(string classname)
	{
		if (Instance == null)
		{
			return false;
		}

		foreach (var info in Instance.dataList)
		{
			if (info.classname == classname)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 指定したクラスが暗号対象かチェック
	/// </summary>
	/// <param name="classname">Classname.</param>
	public static bool Encryption(string classname)
	{
		if (Instance == null)
		{
			return false;
		}

		foreach (var info in Instance.dataList)
		{
			if (info.classname == classname)
			{
				// Registered classes report their own flag; unregistered ones fall through to
				// false below.
				return info.encryption;
			}
		}

		return false;
	}


	/// <summary>
	/// クラスが管理対象かチェック
	/// </summary>
	public bool HasClass(string classname)
	{
		foreach (var info in dataList)
		{
			if (info.classname == classname)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// クラスを管理対象に追加
	/// </summary>
	public void AddClass(string classname)
	{
		// ファイル名: クラス名をMD5
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(classname);
		// BitConverter gives pairs like "0A-FF" for bytes 0x0A and 0xFF; removing the dashes
		// yields "0AFF", so the file name is the 16-byte hash as 32 hex characters.
		string md5	 = System.BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(bytes)).ToUpper().Replace("-",string.Empty);

		// There is no duplicate check; call HasClass first to avoid a second entry for the same
		// class, which later lookups would never reach.
		dataList.Add(new DataInfo(classname, md5, false));
	}
	/// <summary>
	/// クラスを管理対象から削除
	/// </summary>
	public void RemoveClass(string classname)
	{
		foreach (var info in dataList)
		{
			if (info.classname == classname)
			{
				// Breaking right after Remove matters: continuing the foreach over a modified List
				// would throw on the next step.
				dataList.Remove(info);
				break;
			}
		}
	}
}
