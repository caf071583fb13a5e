/*
 * Value key for a skill's ID and level pair, set from a SkillData (null gives zeros) or from raw
 * numbers, with equality and hashing over both fields.
 */
namespace Cosmicball
{
	public struct SkillDataKey
	{
		private int m_SkillId;
		private int m_Level;

		public void SetData(SkillData skill)
		{
			if (skill != null) {
				m_SkillId = skill.skill_id;
				m_Level = skill.level;
			} else {
				m_SkillId = 0;
				m_Level = 0;
			}
		}

		public void SetData(int id, int lv)
		{
			m_SkillId = id;
			m_Level = lv;
		}

		/// <summary>
		/// The hash combines both fields; for example, ID 12 at level 3 gives 1203.
		/// </summary>
		public override int GetHashCode()
		{
			return (m_SkillId * 100 + m_Level);
		}

		public override bool Equals(object obj)
		{
			if ( obj == null || obj.GetType() != typeof(SkillDataKey) )
			{
				return false;
			}

			SkillDataKey src = (SkillDataKey)obj;
			return (m_SkillId == src.m_SkillId) && (m_Level == src.m_Level);
		}

	}
}
