using System;

public partial class RMScript : RandomMap
{
	int _gtPlayerTierIndex;

	// The main player's level, held between the starting and the max level, gives the tier: one
	// every _gtLevelsPerTier levels.
	public void UtilsGT_PreInit()
	{
		int level = Math.Clamp(GetPlayerLevel(_mainPlayerId), _gtStartingPlayerLevel, _gtMaxPlayerLevel);
		_gtPlayerTierIndex = (level - _gtStartingPlayerLevel) / _gtLevelsPerTier;
	}

	// The guardians that ModifyGuardians names get the stats of the tier.
	public void UtilsGT_Init()
	{
		CreateTrigger("UtilsGT_" + _gtCurrentTrackingIndex++);
		TriggerEffect_QuestVarSet(_gtPlayerTier, _gtPlayerTierIndex);
		string[] guardians = { "Nugget_Npc_Hippikon", "Nugget_Npc_GuardWolf", "Nugget_Npc_BanditArcher", "Nugget_Npc_BadariSlinger", "Nugget_Npc_RaiderChief" };
		float hp = _gtNuggetHp[_gtPlayerTierIndex];
		float meleeDps = _gtNuggetMeleeDps[_gtPlayerTierIndex];
		float rangedDps = _gtNuggetRangedDps[_gtPlayerTierIndex];
		foreach (string strUnit in guardians)
		{
			UtilsCT_ModifyUnitHealth(0, strUnit, hp, 0f);
			UtilsCT_ModifyUnitMeleeDPS(0, strUnit, meleeDps, meleeDps, meleeDps, meleeDps);
			UtilsCT_ModifyUnitRangedDPS(0, strUnit, rangedDps, rangedDps, rangedDps, rangedDps);
		}
	}
}
