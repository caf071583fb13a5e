/*
 * Shows the base unit for a unit mix: its name, rarity and HP, plus the predicted gains from
 * mixing the destination units into it. SetData builds a UnitMixInformation from the base and the
 * destination list to read the unique skill level-up and the HP bonus. It then collects the normal
 * passive skills the destinations could pass on, and sets IsUsefulMix when any of these three
 * gains is present. Start and SetData with a null unit both show the tap-to-select label in place
 * of the status group. The info button opens a dialog listing the collected skills, one per line.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using ElveVia;
using Cosmicball;

public class UnitMixBaseContents : CMNBehaviour
{
	[SerializeField]
	[DisplayName("ユニット名")]
	private CMNUILabel m_LabelName = null;

	[SerializeField]
	[DisplayName("ユニットレアリティ")]
	private UISprite m_SpriteRarity = null;

	[SerializeField]
	[DisplayName("HPのタイトル")]
	private CMNUILabel m_LabelHpTitle = null;

	[SerializeField]
	[DisplayName("HPの値")]
	private CMNUILabel m_LabelHpValue = null;
	
	[SerializeField]
	[DisplayName("上昇ボーナス値のタイトル")]
	private CMNUILabel m_LabelBonusTitle = null;
	
	[SerializeField]
	[DisplayName("上昇ボーナス値のバリュー")]
	private CMNUILabel m_LabelBonusValue = null;
	
	[SerializeField]
	[DisplayName("特性継承のタイトル")]
	private CMNUILabel m_LabelPropertyTitle = null;
	
	[SerializeField]
	[DisplayName("特性継承のOFFのときに表示するオブジェクト")]
	private CMNUILabel m_LabelPropertyOFF = null;
	
	[SerializeField]
	[DisplayName("特性継承のレベルアップ確率のタイトル")]
	private CMNUILabel m_LabeLevelUpRateTitel = null;
	
	[SerializeField]
	[DisplayName("特性継承のレベルアップ確率のバリュー")]
	private CMNUILabel m_LabeLevelUpRateValue = null;
	
	[SerializeField][DisplayName("タップして選択")]
	private CMNUILabel m_LabelTapToSelect = null;
	
	/// <summary>
	/// ステータス表示部分.
	/// </summary>
	[SerializeField][DisplayName("ステータス表示部分")]
	private GameObject m_ObjectStatusGroup = null;

	/// <summary>
	/// Replaced on every SetData call, including with null from Reset.
	/// </summary>
	private Cosmicball.UnitData m_CurrentUnit = null;
	/// <summary>
	/// Bound by name in ReceiveLinkPrefab and may stay null; SetData checks it before use.
	/// </summary>
	private UnitGadget m_UnitGadget = null;

	/// <summary>
	/// 継承スキルリスト.
	/// </summary>
	private List<Cosmicball.SkillData> m_InheritSkillList = null;

	/// <summary>
	/// 継承スキルリスト紹介ボタン.
	/// </summary>
	private GameObject m_ObjInfoButton = null;

	/// <summary>
	/// 限界突破が有意義な限界突破かどうか.
	/// 無意味な場合、ベースユニットとの合成を行えないようにするため.
	/// </summary>
	public bool IsUsefulMix
	{
		// Reset to false at the start of each SetData, so it reflects only the latest unit and
		// destination list.
		get;
		private set;
	}

	public Cosmicball.UnitData CurrentUnit
	{
		get
		{ 
			return m_CurrentUnit;
		}
	}

	/// <summary>
	/// Before any SetData call the screen shows only the tap-to-select label.
	/// </summary>
	public void Start()
	{
		IsUsefulMix = false;

		SetUpTitleText();
		m_ObjectStatusGroup.SetActive(false);
		m_LabelTapToSelect.gameObject.SetActive(true);
	}

	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		param.SetComponentToObjectWithNameCheck<UnitGadget>(ref m_UnitGadget, "UnitIcon", true);


		// リストボタン.
		if (param.SetGameObjectWithNameCheck(ref m_ObjInfoButton, "InfoButton"))
		{
			// Hidden until SetData finds at least one inheritable skill.
			m_ObjInfoButton.SafeActive(false);
		}
	}

	public void Reset()
	{
		// Clears through the same null path as SetData, which hides the status group.
		SetData (null, null);
	}
	
	public void SetData(UnitData src,List<UnitData> destList)
	{
		IsUsefulMix = false;
		m_CurrentUnit = src;
		
		if(src == null)
		{
			m_ObjectStatusGroup.SetActive(false);
			m_LabelTapToSelect.gameObject.SetActive(true);
			return;
		}

		m_ObjectStatusGroup.SetActive(true);
		m_LabelTapToSelect.gameObject.SetActive(false);

		// ユニット表示.
		if(m_UnitGadget != null)
		{
			m_UnitGadget.SetGroupIconFlag(UnitGadget.EGroupIconFlag.LimitBreak_Level |
			                               UnitGadget.EGroupIconFlag.Skill_Level |
			                               UnitGadget.EGroupIconFlag.SkillAwake |
			                               UnitGadget.EGroupIconFlag.CountryFlag);
			
			m_UnitGadget.SetData(src,null,null,false);
		}

		//ユニット名.
		m_LabelName.SafeText(src.name);
		m_SpriteRarity.spriteName = src.RaritySpriteName;

		// 現在のユニットのHP.
		this.m_LabelHpValue.text = GetHpString(src);
		
		// Holds the predicted gains for this base and destination list; both the skill line and
		// the HP bonus read from it.
		UnitMixInformation unitMix = new UnitMixInformation(src);
		unitMix.SetDest(destList);

		// ユニークスキル上昇結果.
		SkillSlotData skillSlot = this.m_CurrentUnit.GetUniquePassiveSkillSlot();
		if(skillSlot != null)
		{
			int currentLevel = skillSlot.skill_level; 
			// For example, level 3 plus a level-up of 2 gives 5; GetUniqueSkillLvString shows the
			// max text instead of 5 if level_max is 5 or less.
			int upLevel = skillSlot.skill_level + unitMix.CurrentSkillLevelUp;
			m_LabeLevelUpRateValue.text = CMNUtil.StrFormat(TextData.GetText("Param", 301209), GetUniqueSkillLvString(skillSlot, currentLevel), GetUniqueSkillLvString(skillSlot, upLevel));
		}
		
		// HP上昇結果.
		int hp = unitMix.CurrentHpAdd;
		// A char plus a string yields a string, so 120 shows as "+120" and no gain shows as "+0".
		m_LabelBonusValue.text = '+' + hp.ToString();
		
		// 特性スキル継承表示.
		// リストとして所持.
		this.CreateInheritSkillList(src, destList);

		// The empty-list text and the info button are toggled together, so the button appears only
		// when the dialog would have content.
		if (this.m_InheritSkillList == null || this.m_InheritSkillList.Count <= 0)
		{
			this.m_LabelPropertyOFF.enabled = true;
			this.m_ObjInfoButton.SafeActive(false);
		}
		else
		{
			this.m_LabelPropertyOFF.enabled = false;
			this.m_ObjInfoButton.SafeActive(true);
		}

		// レベルアップ有り.
		if (unitMix.CurrentSkillLevelUp > 0)
		{
			// 検体になってくれることが確定で、もし結果がオーバー突破になれば、こちらが有意義な突破なので、条件はゆるくする.
			this.IsUsefulMix = true;
		}
		else if (hp > 0)
		{
			// ここにくるのはスキルレベルが0せっていのときのみなので、こちらが有意義な突破であることが確定する
			// ここに入れば、もしオーバー突破になればスキルレベルが上がるので、上記条件は省く.
			this.IsUsefulMix = true;
		}
		else if (this.m_InheritSkillList != null && this.m_InheritSkillList.Count > 0)
		{
			// Reached only when there is no skill level-up and no HP gain; inherited skills alone
			// still make the mix useful. With none of the three, IsUsefulMix stays false from the
			// top of SetData.
			this.IsUsefulMix = true;
		}
	}

	private string GetUniqueSkillLvString(SkillSlotData uniqueSkill, int level)
	{
		// Without skill data there is no max to compare, so the plain number is returned.
		if(uniqueSkill == null || uniqueSkill.skill == null)
		{
			return level.ToString();
		}
		
		int max = uniqueSkill.skill.level_max;
		// Levels at or above level_max show the max text; for example, max 10 and level 12 shows
		// that text, not 12.
		if(level >= max)
		{
			return TextData.GetText("Param", 301210);
		}else
		{
			return level.ToString();
		}
	}

	/// <summary>
	/// タイトル.
	/// </summary>
	private void SetUpTitleText()
	{
		// HPタイトル
		m_LabelBonusTitle.text = TextData.GetText("Param", 301200);
		// These captions are fixed, so Start sets them once and SetData never rewrites them.
		m_LabelPropertyTitle.text = TextData.GetText("Param", 301201);

		//ユニークスキルレベルアップボーナステキスト
		m_LabeLevelUpRateTitel.text = TextData.GetText("Param", 301208);
		
		//特性継承ボーナスが無い場合表示するテキスト
		m_LabelPropertyOFF.text = TextData.GetText("Param", 301202);
		
		//タップしてベースユニットを確定させるテキスト
		m_LabelTapToSelect.text = TextData.GetText("Param", 301207);
	}

	/// <summary>
	/// ユニットのHP文字列取得.
	/// </summary>
	/// <returns>The hp string.</returns>
	/// <param name="unit">Unit.</param>
	private string GetHpString(Cosmicball.UnitData unit)
	{
		StringBuilder builder = new StringBuilder();
		// For example, hp 800 with add_hp -50 gives "800(-50)", with 30 gives "800(+30)", and with
		// 0 gives just "800". The minus sign comes from the number itself.
		builder.Append(unit.hp);
		
		// 上昇・下落してたら追加.
		if (unit.add_hp < 0){
			builder.Append("(").Append(unit.add_hp).Append(")");
		}else if(unit.add_hp > 0){
			builder.Append("(+").Append(unit.add_hp).Append(")");
		}
		return builder.ToString();
	}

	/// <summary>
	/// 継承スキルリスト作成.
	/// </summary>
	void CreateInheritSkillList(Cosmicball.UnitData src, List<Cosmicball.UnitData> destList)
	{
		// 作成.
		if (this.m_InheritSkillList == null)
		{
			// The list is reused across calls; clearing it keeps skills from an earlier
			// destination list out of the result.
			this.m_InheritSkillList = new List<SkillData>();
		}
		else
		{
			this.m_InheritSkillList.Clear();
		}

		// An empty list here leads SetData to show the no-inheritance text and hide the info
		// button.
		if (src == null || destList == null || destList.Count <= 0)
		{
			return;
		}

		// 現在のスキルが満杯の場合は引き継げない.
		if (src.IsFullOfSkill())
		{
			// A base unit with full skill slots gets an empty list regardless of the destinations.
			return;
		}

		//IDで判定しているため重複を防ぐためDictionaryを使う
		Dictionary<int, SkillData> dic = new Dictionary<int, SkillData>();
		
		// The dictionary is keyed by skill id, so a skill on two destination units yields one
		// entry; the first slot seen supplies the SkillData.
		foreach(UnitData data in destList)
		{
			if (data == null)
			{
				continue;
			}
			
			//対象ユニットのスキルスロットの取得
			List<SkillSlotData> slotList = data.GetNormalPassiveSkillSlotList();
			
			foreach(var slot in slotList)
			{
				if(slot.skill == null) continue;
				
				if(dic.ContainsKey(slot.skill_id) == false)
				{
					dic.Add(slot.skill.skill_id,slot.skill);
				}
			}
		}

		// スキルリストに変換
		foreach (KeyValuePair<int, SkillData> pair in dic)
		{
			this.m_InheritSkillList.Add(pair.Value);
		}

		// ソート.
		this.m_InheritSkillList.Sort((SkillData a, SkillData b) =>
		{
			// Ascending skill id order keeps the dialog list stable no matter which destination
			// the skills came from.
			if (a.skill_id < b.skill_id)
			{
				return -1;
			}
			else if (a.skill_id > b.skill_id)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		});
	}

	/// <summary>
	/// 継承スキルリスト文字列取得.
	/// </summary>
	private string GetInheritSkillListString()
	{
		StringBuilder builder = new StringBuilder(256);
		// A newline goes only between names, so the text has no trailing line break.
		bool isFirst = true;
		foreach (var skill in this.m_InheritSkillList)
		{
			if (isFirst == false)
			{
				builder.Append(System.Environment.NewLine);
			}

			builder.Append(skill.name);
			isFirst = false;
		}
		return builder.ToString();
	}

	/// <summary>
	/// 情報ボタンが押されたとき.
	/// </summary>
	public void OnClickInfoButton()
	{
		// Does nothing when no skill can be inherited, matching the hidden info button.
		if (this.m_InheritSkillList == null || this.m_InheritSkillList.Count <= 0)
		{
			return;
		}

		GameObject parent = SceneBase.Instance.Panel2D();
		// A missing 2D panel passes a null parent rather than reading transform from null.
		AppDialog dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "InheritSkillList", parent != null ? parent.transform : null);
		string title = TextData.GetText("ClubHouse", 30406);	// 種族値情報のタイトルと共用.
		string label = TextData.GetText("ClubHouse", 30415);	// ラベルテキストも一緒.
		string notice = this.GetInheritSkillListString();
		dialog.SetDataNotice(title, label, notice, TextData.GetText("ClubHouse", 30405));	// OKボタン
		dialog.Open();
	}
}
