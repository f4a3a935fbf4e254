using System.Collections.Generic;

// The value of each field is what TriggerEffect_ModifyProtounit passes, so the order matters.
public enum ModifyProtoUnitFields
{
	Hitpoints,
	HandAttackHack,
	HandAttackPierce,
	HandAttackCrush,
	HandAttackDivine,
	RangedAttackHack,
	RangedAttackPierce,
	RangedAttackCrush,
	RangedAttackDivine
}

public partial class RMScript : RandomMap
{
	//------------[Lighting sets of the times of day 1 to 4]-------------
	string[] m_TimeOfDayLightingSets = { "Morning", "Noon", "Afternoon", "Evening" };

	private int UtilsCT_CreateTrigger(bool active = true)
	{
		return CreateTrigger("UtilsCT_" + m_CurrentCTTriggerIndex++, active);
	}

	public void UtilsCT_ModifyUnitHealth(int playerID, string strUnit, float hitpoints, float delay)
	{
		UtilsCT_CreateTrigger();
		TriggerCondition_Timer(delay);
		TriggerEffect_ModifyProtounit(playerID, strUnit, ModifyProtoUnitFields.Hitpoints, hitpoints, "Assign");
	}

	// Each damage field changes by that share of its base: -0.2 takes a fifth off.
	private void UtilsCT_AddDPSEffects(int playerID, List<string> protounits, float hack, float pierce, float crush, float divine, bool isMelee)
	{
		ModifyProtoUnitFields firstField = isMelee ? ModifyProtoUnitFields.HandAttackHack : ModifyProtoUnitFields.RangedAttackHack;
		float[] deltas = { hack, pierce, crush, divine };
		foreach (string strUnit in protounits)
		{
			for (int i = 0; i < deltas.Length; i++)
			{
				TriggerEffect_ModifyProtounit(playerID, strUnit, firstField + i, deltas[i], "Percent");
			}
		}
	}

	public void UtilsCT_ModifyUnitDPS(int playerID, List<string> protounits, float hack, float pierce, float crush, float divine, bool isMelee = true)
	{
		UtilsCT_CreateTrigger();
		UtilsCT_AddDPSEffects(playerID, protounits, hack, pierce, crush, divine, isMelee);
	}

	public void UtilsCT_ModifyUnitMeleeDPS(int playerID, string strUnit, float hack, float pierce, float crush, float divine)
	{
		UtilsCT_ModifyUnitDPS(playerID, new List<string> { strUnit }, hack, pierce, crush, divine);
	}

	public void UtilsCT_ModifyUnitRangedDPS(int playerID, string strUnit, float hack, float pierce, float crush, float divine)
	{
		UtilsCT_ModifyUnitDPS(playerID, new List<string> { strUnit }, hack, pierce, crush, divine, isMelee: false);
	}

	public void UtilsCT_SetDPSPopCheckToggle(float delta, List<string> protounits, int playerID, int humanPlayerID, int popCheck, bool isMelee = true)
	{
		// The second trigger is created right after the first, so its id is the next one.
		int onTriggerID = UtilsCT_CreateTrigger();
		TriggerCondition_PlayerPopulation(humanPlayerID, ">=", popCheck);
		UtilsCT_AddDPSEffects(playerID, protounits, delta, delta, delta, delta, isMelee);
		TriggerEffect_FireEvent(onTriggerID + 1);

		UtilsCT_CreateTrigger(active: false);
		TriggerCondition_PlayerPopulation(humanPlayerID, "<", popCheck);
		UtilsCT_AddDPSEffects(playerID, protounits, -delta, -delta, -delta, -delta, isMelee);
		TriggerEffect_FireEvent(onTriggerID);
	}

	public void UtilsCT_StartDayNightCycle(int startingTod, float fadeTime, float dayLength, float nightLength)
	{
		SetLightingSet(m_TimeOfDayLightingSets[startingTod - 1]);
		// One trigger for each time of day, from the starting one on; only the first is active.
		// Evening, the last, lasts nightLength.
		int count = m_TimeOfDayLightingSets.Length;
		for (int i = 0; i < count; i++)
		{
			int tod = (startingTod - 1 + i) % count;
			int triggerID = UtilsCT_CreateTrigger(active: i == 0);
			TriggerCondition_Timer(tod == count - 1 ? nightLength : dayLength);
			TriggerEffect_SetLighting(m_TimeOfDayLightingSets[(tod + 1) % count], fadeTime);
			// The triggers get ids in a row, so the last one fires the first.
			TriggerEffect_FireEvent(i == count - 1 ? triggerID - i : triggerID + 1);
		}
	}
}
