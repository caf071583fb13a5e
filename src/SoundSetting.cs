/*
 * Holds sound folder paths, priority values, one-shot and jingle tuning values, and the BGM and SE
 * entry lists. SearchData scans the BGM list for SoundType.BGM and the SE list for any other type.
 * It returns the first non-null entry whose key or name matches, or null.
 */
using UnityEngine;
using System.Collections.Generic;
using ElveVia;

public class SoundSetting : CMNScriptableObject<SoundSetting> {

	[DisplayName("BGMのファイルパス")]
	[SerializeField]
	private string	bgmPath	= "Sounds/BGM/";
	/// <summary>
	/// These path getters read Instance without a null check, so the asset must be loaded before
	/// they are used.
	/// </summary>
	public static string	PATH_BGM	{ get { return Instance.bgmPath; } }

	[DisplayName("SEのファイルパス")]
	[SerializeField]
	private string	sePath	= "Sounds/SE/";
	public static string	PATH_SE		{ get { return Instance.sePath; } }

	[DisplayName("VOICEのファイルパス")]
	[SerializeField]
	private string	voicePath	= "Sounds/VOICE/";
	public static string	PATH_VOICE		{ get { return Instance.voicePath; } }

	[BeginGroup(null)] // BeginGroup
	[IntClamp(0, 255, true)]
	[DisplayName("BGMの優先度")]
	[Tooltip("高 0 ～ 256 低")]
	public int	bgmPriority = 0;
	[DisplayName("BGMリスト")]
	[SerializeField]
	private List<SoundData> bgmList = new List<SoundData>();
	public static List<SoundData> BGMList { get { return Instance.bgmList; } }

	[IntClamp(0, 255, true)]
	[DisplayName("ジングルSEの優先度")]
	[Tooltip("高 0 ～ 256 低")]
	public int	jinglePriority	= 1;

	[IntClamp(0, 255, true)]
	[DisplayName("ワンショットの優先度")]
	[Tooltip("高 0 ～ 256 低")]
	[EndGroup] // EndGroup
	public int	oneshotPriority = 255;

	[BeginGroup(null)] // BeginGroup
	[IntClamp(0)]
	[DisplayName("ワンショットの同時再生数")]
	[Tooltip("0の場合は同時再生数に制限はありません。")]
	public int	oneshotPlayMax = 0;

	[BeginGroup(null)] // BeginGroup
	[FloatClamp(0f, 1f, true)]
	[DisplayName("ジングル中のBGMの音量")]
	public float		bgmVolumeInJingle	= 0.5f;

	[FloatClamp(0f)]
	[DisplayName("ジングルのBGMフェード時間")]
	[EndGroup] // EndGroup
	public float		bgmVolumeInJingleTime	= 0.5f;

	[DrawBoolList("サウンドの長さで同時再生を確認する", "固定の長さで同時再生を確認する")]
	[DisplayName("ワンショットの同時待機形式")]
	public bool		oneshotPlayLength	= true;

	[FloatClamp(0f)]
	[DisplayName("ワンショットの再生待機時間")]
	[ShowIfProperty("oneshotPlayLength", false)]
	[EndGroup] // EndGroup
	public float		oneshotPlayWait		= 0f;

	[DisplayName("SEリスト")]
	[SerializeField]
	private List<SoundData> seList = new List<SoundData>();
	public static List<SoundData> SEList { get { return Instance.seList; } }

	/**
	 *	@brief 音データの検索
	 */
	public static SoundData SearchData(int key, SoundType type)
	{
		if (Instance != null)
		{
			if (type == SoundType.BGM)
			{
				foreach (SoundData data in Instance.bgmList)
				{
					if (data != null)
					{
						// Entries keep the default key -1 unless it is set, so searching for -1
						// returns the first such unkeyed entry.
						if (data.key == key) return data;
					}
				}
			}
			else
			{
				// Every non-BGM type lands here, so lookups for those types search only seList.
				foreach (SoundData data in Instance.seList)
				{
					if (data != null)
					{
						if (data.key == key) return data;
					}
				}
			}
		}
		return null;
	}

	/**
	 *	@brief 音データの検索
	 */
	public static SoundData SearchData(string name, SoundType type)
	{
		if (Instance != null)
		{
			if (type == SoundType.BGM)
			{
				foreach (SoundData data in Instance.bgmList)
				{
					if (data != null)
					{
						// Name matching is exact; an empty name matches the first entry left at
						// its default empty name.
						if (data.name == name) return data;
					}
				}
			}
			else
			{
				foreach (SoundData data in Instance.seList)
				{
					if (data != null)
					{
						if (data.name == name) return data;
					}
				}
			}
		}
		return null;
	}
}
