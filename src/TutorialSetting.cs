/*
 * Keeps named lists of tutorial commands, each command an integer type with string arguments.
 * After deserialization the serialized array is copied into a dictionary keyed by name, which
 * GetCommandData reads.
 */
using System;
using System.Collections.Generic;
using ElveVia;
using UnityEngine;

public class TutorialSetting : CMNScriptableObject<TutorialSetting>, ISerializationCallbackReceiver
{
	[Serializable]
	public class TutorialCommand
	{
		public int type;
		public string[] values = new string[0];
	}
	
	
	[Serializable]
	public class SerializableTutorialData
	{
		[DisplayName("データ管理名")]
		public string name = string.Empty;
		
		[DisplayName("コマンド一覧")]
		public TutorialCommand[] commands = new TutorialCommand[0];
	}

	
	#region Serialize Members

	[SerializeField]
	private SerializableTutorialData[] m_SerializeData;

	#endregion
	
	
	private Dictionary<string, TutorialCommand[]> m_TutorialData;
	
	
	/// <summary>
	/// Returns null for an unknown name; it needs the dictionary that OnAfterDeserialize builds.
	/// </summary>
	public TutorialCommand[] GetCommandData(string name)
	{
		if (m_TutorialData.ContainsKey(name))
		{
			return m_TutorialData[name];
		}

		return null;
	}

	#region Overrider ISerializationCallbackReceiver

	public void OnBeforeSerialize()
	{
	}
	
	
	public void OnAfterDeserialize()
	{
		if (m_SerializeData != null)
		{
			if (m_TutorialData == null)
			{
				m_TutorialData = new Dictionary<string, TutorialCommand[]>();
			}
			
			m_TutorialData.Clear();

			foreach (var t in m_SerializeData)
			{
				// Dictionary.Add throws on a duplicate or null name, so names must be unique.
				m_TutorialData.Add(t.name, t.commands);
			}
		}
	}
	
	#endregion
}
