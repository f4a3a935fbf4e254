using System;
using System.Collections.Generic;

public enum UnitAttackInfo
{
	Melee,
	Ranged
}

public enum MiscTechType
{
	TechWAL,
	TechTOW
}

public class TechLevelSet
{
	public readonly int Level;

	public TechLevelSet(int level)
	{
		Level = level;
	}
}

public partial class RMScript : RandomMap
{
	//---------------[Civs: a civ's number is its row in the m_TechData_ tables]-------------------
	string[] m_CivNames = { "Greek", "Egyptian", "Celtic", "Persian", "Roman", "Babylonian", "Norse", "Indian" };
	string[] m_CivUnitPrefixes = { "Gr", "Eg", "Ce", "Pe", "Ro", "Ba", "No", "In" };

	// Military units by UnitAttackInfo, without the civ's prefix.
	string[][] m_MilitaryUnitsByAttackType = {
		new[] { "Mil_Infantry", "Mil_Cavalry" },
		new[] { "Mil_Archer", "Mil_Slinger" }
	};

	// Wall and tower techs of ages 1 to 4; civ 5 has walls of its own.
	int[] m_TechData_Walls = { 57, 58, 59, 302 };
	int[] m_TechData_WallsCiv5 = { 1502, 1503, 1504, 302 };
	int[] m_TechData_Towers = { 53, 54, 268, 302 };

	// -1 for a civ outside the tables, or a player that is not in the game.
	private int UtilsCH_GetCiv(int playerId)
	{
		return Array.IndexOf(m_CivNames, GetPlayerCiv(playerId));
	}

	public bool UtilsCH_IsCivMatching(int playerId, int civ)
	{
		return UtilsCH_GetCiv(playerId) == civ;
	}

	private string UtilsCH_GetUnitPrefix(int playerId)
	{
		return m_CivUnitPrefixes[UtilsCH_GetCiv(playerId)];
	}

	public string UtilsCH_GetFortress(int playerId)
	{
		return UtilsCH_GetUnitPrefix(playerId) + "_Bldg_Fortress";
	}

	public string UtilsCH_GetGuardtower(int playerId)
	{
		return UtilsCH_GetUnitPrefix(playerId) + "_Bldg_GuardTower";
	}

	public List<string> UtilsCH_GetMilitaryByAttackType(int playerId, UnitAttackInfo attackType)
	{
		string prefix = UtilsCH_GetUnitPrefix(playerId);
		return new List<string>(m_MilitaryUnitsByAttackType[(int)attackType]).ConvertAll(strUnit => prefix + "_" + strUnit);
	}

	public int UtilsCH_GetMiscTechByTypeAndAge(int playerId, MiscTechType techType, int age)
	{
		if (techType == MiscTechType.TechTOW)
		{
			return m_TechData_Towers[age - 1];
		}
		return UtilsCH_IsCivMatching(playerId, 5) ? m_TechData_WallsCiv5[age - 1] : m_TechData_Walls[age - 1];
	}

	// Ages 2 to 4.
	public int UtilsCH_GetAgeTechID(int playerId, int age)
	{
		return m_TechData_Age[UtilsCH_GetCiv(playerId), age - 2];
	}

	public void UtilsCH_UpgradeTech(int playerId, TechLevelSet techLevel)
	{
		UtilsCH_UpgradeTech(playerId, techLevel, 0f);
	}

	// Level 1 is the civ's start tech, levels 2 to 4 its champion age techs.
	public void UtilsCH_UpgradeTech(int playerId, TechLevelSet techLevel, float delay)
	{
		int civ = UtilsCH_GetCiv(playerId);
		int techID = techLevel.Level == 1 ? m_TechData_Start[civ] : m_TechData_ChampionAge[civ, techLevel.Level - 2];
		CreateTrigger("UtilsCH_" + m_CurrentCHTriggerIndex++);
		TriggerCondition_Timer(delay);
		TriggerEffect_SetTechStatus(playerId, techID, m_TechStatusActive);
	}

	// The scenario's unit, as Eg_Bldg_House, becomes the same unit of the player's civ. A player
	// that is not in the game has no civ, and nothing is replaced.
	public void UtilsCH_ReplaceUnitToMatchPlayerCiv(string strUnit, int playerId)
	{
		int civ = UtilsCH_GetCiv(playerId);
		if (civ < 0)
		{
			return;
		}
		ReplaceProtoUnit(strUnit, playerId, m_CivUnitPrefixes[civ] + strUnit.Substring(strUnit.IndexOf('_')));
	}
}
