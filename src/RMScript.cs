/*
 * Builds the scenario's trigger script and tunes the enemy for the chosen difficulty. Each public
 * TriggerEffect_ and TriggerCondition_ helper adds one named effect or condition, then sets its
 * named parameters one by one. A caller creates a trigger first and then calls the helpers whose
 * effects it wants in that trigger, as SetWallsAndTowersToAgeS does. Main reads the repeat, elite
 * and legendary flags into fields and loads the scenario file. CommonMapSetup takes those flags as
 * arguments to pick lighting, set up each enemy team and adjust neutral units, and enemy setup
 * touches only non-human players on the given team.
 */
using System;
using System.Collections.Generic;

public partial class RMScript : RandomMap
{
	/// <summary>
	/// The army is named by its owning player and army id, passed together as the SrcArmy
	/// parameter; the area position and plan name go in unchanged as strings.
	/// </summary>
	public void TriggerEffect_AICreateDefendPlan(int armyPlayerID, int armyID, string strPlanName, string strPos, float engageRange, int evaluationFrequency, float gatherDist)
	{
		AddTriggerEffect("AI Create Defend Plan");
		SetTriggerEffectParamArmy("SrcArmy", armyPlayerID, armyID);
		SetTriggerEffectParam("PlanName", strPlanName);
		SetTriggerEffectParam("Area", strPos);
		SetTriggerEffectParamFloat("EngageRange", engageRange);
		SetTriggerEffectParamInt("EvaluationFrequency", evaluationFrequency);
		SetTriggerEffectParamFloat("GatherDistance", gatherDist);
	}

	public void TriggerEffect_QuestVarEcho(string strQuestVar)
	{
		AddTriggerEffect("Quest Var Echo");
		SetTriggerEffectParam("QVName", strQuestVar);
	}

	/// <summary>
	/// strOp goes into the Oper parameter as given, with no check here; QuestVarSet below writes a
	/// value with no operator at all.
	/// </summary>
	public void TriggerEffect_QuestVarModify(string strQuestVar, string strOp, int val)
	{
		AddTriggerEffect("Quest Var Modify");
		SetTriggerEffectParam("QVName", strQuestVar);
		SetTriggerEffectParam("Oper", strOp);
		SetTriggerEffectParamInt("Value", val);
	}

	public void TriggerEffect_QuestVarSet(string strQuestVar, int val)
	{
		AddTriggerEffect("Quest Var Set");
		SetTriggerEffectParam("QVName", strQuestVar);
		SetTriggerEffectParamInt("Value", val);
	}

	public void TriggerEffect_QuestObjectiveFail(int questID, string strObjectiveName)
	{
		AddTriggerEffect("Quest Objective : Fail");
		SetTriggerEffectParamInt("QuestID", questID);
		SetTriggerEffectParam("ObjectiveName", strObjectiveName);
	}

	public void TriggerEffect_QuestObjectiveComplete(int questID, string strObjectiveName)
	{
		AddTriggerEffect("Quest Objective : Complete");
		SetTriggerEffectParamInt("QuestID", questID);
		SetTriggerEffectParam("ObjectiveName", strObjectiveName);
	}

	/// <summary>
	/// Paired with TriggerEffect_UnforbidAndEnableUnit, which writes the same two parameters under
	/// the reverse effect name.
	/// </summary>
	public void TriggerEffect_ForbidAndDisableUnit(int playerID, string strUnit)
	{
		AddTriggerEffect("Forbid and Disable Unit");
		SetTriggerEffectParamInt("PlayerID", playerID);
		SetTriggerEffectParam("ProtoUnit", strUnit);
	}

	public void TriggerEffect_ModifyUnit()
	{
	}

	/// <summary>
	/// Overload for the common case: it forwards the relativity text "Absolute". Call the
	/// five-argument form to pass any other relativity string.
	/// </summary>
	public void TriggerEffect_ModifyProtounit(int playerID, string strUnit, ModifyProtoUnitFields field, float delta)
	{
		TriggerEffect_ModifyProtounit(playerID, strUnit, field, delta, "Absolute");
	}

	public void TriggerEffect_ModifyProtounit(int playerID, string strUnit, ModifyProtoUnitFields field, float delta, string strRelativity)
	{
		AddTriggerEffect("Modify ProtoUnit");
		SetTriggerEffectParamInt("PlayerID", playerID);
		SetTriggerEffectParam("ProtoUnit", strUnit);
		// The enum is written as its underlying int, so renumbering ModifyProtoUnitFields changes
		// the number written for each field.
		SetTriggerEffectParamInt("Field", (int)field);
		SetTriggerEffectParamFloat("Delta", delta);
		SetTriggerEffectParam("Relativity", strRelativity);
	}

	public void TriggerEffect_UnforbidAndEnableUnit(int playerID, string strUnit)
	{
		AddTriggerEffect("Unforbid and Enable Unit");
		SetTriggerEffectParamInt("PlayerID", playerID);
		SetTriggerEffectParam("ProtoUnit", strUnit);
	}

	/// <summary>
	/// The player id goes into a parameter named Player, not PlayerID as in most helpers here; the
	/// two destroy helpers below use Player too.
	/// </summary>
	public void TriggerEffect_SetPlayerDefeated(int playerID)
	{
		AddTriggerEffect("Set Player Defeated");
		SetTriggerEffectParamInt("Player", playerID);
	}

	public void TriggerEffect_PlayerDestroyAllUnits(int playerID)
	{
		AddTriggerEffect("Player Destroy All Units");
		SetTriggerEffectParamInt("Player", playerID);
	}

	public void TriggerEffect_PlayerDestroyAllBuildings(int playerID)
	{
		AddTriggerEffect("Player Destroy All Buildings");
		SetTriggerEffectParamInt("Player", playerID);
	}

	/// <summary>
	/// The flash flag is a string, not a bool, and is passed through as given. The same holds for
	/// every strBool parameter in this class, so the caller must supply the exact text the effect
	/// expects.
	/// </summary>
	public void TriggerEffect_FlareMinimap(int playerID, float duration, string strPos, string strFlashBool)
	{
		AddTriggerEffect("Flare Minimap");
		SetTriggerEffectParamInt("PlayerID", playerID);
		SetTriggerEffectParamFloat("Duration", duration);
		SetTriggerEffectParam("Position", strPos);
		SetTriggerEffectParam("Flash", strFlashBool);
	}

	public void TriggerEffect_FlashUI(string strName, int flashLimit, float colorR, float colorG, float colorB)
	{
		AddTriggerEffect("Flash UI");
		SetTriggerEffectParam("Name", strName);
		SetTriggerEffectParamInt("FlashLimit", flashLimit);
		SetTriggerEffectParamFloat("ColorR", colorR);
		SetTriggerEffectParamFloat("ColorG", colorG);
		SetTriggerEffectParamFloat("ColorB", colorB);
	}

	public void TriggerEffect_CounterAddTimer(string strName, int startTime, int endTime, string strMsg, int eventID)
	{
		AddTriggerEffect("Counter:Add Timer");
		SetTriggerEffectParam("Name", strName);
		SetTriggerEffectParamInt("Start", startTime);
		SetTriggerEffectParamInt("Stop", endTime);
		SetTriggerEffectParam("Msg", strMsg);
		SetTriggerEffectParamInt("Event", eventID);
	}

	public void TriggerEffect_SetLighting(string setName, float fadeTime)
	{
		AddTriggerEffect("Set Lighting");
		SetTriggerEffectParam("SetName", setName);
		SetTriggerEffectParamFloat("FadeTime", fadeTime);
	}

	public void TriggerEffect_ArmyBuildBuilding(int armyPlayerID, int armyID, string strUnit, string strPos)
	{
		AddTriggerEffect("Army Build Building");
		SetTriggerEffectParamArmy("SrcArmy", armyPlayerID, armyID);
		SetTriggerEffectParam("ProtoUnit", strUnit);
		SetTriggerEffectParam("DstPoint", strPos);
	}

	public void TriggerEffect_ArmyFlash(int armyPlayerID, int armyID, float duration)
	{
		AddTriggerEffect("Army Flash");
		SetTriggerEffectParamArmy("SrcArmy", armyPlayerID, armyID);
		SetTriggerEffectParamFloat("Duration", duration);
	}

	public void TriggerEffect_ArmyConvert(int armyPlayerID, int armyID, int playerIDConvert)
	{
		AddTriggerEffect("Army Convert");
		SetTriggerEffectParamArmy("SrcArmy", armyPlayerID, armyID);
		SetTriggerEffectParamInt("PlayerID", playerIDConvert);
	}

	public void TriggerEffect_ArmyMove(int armyPlayerID, int armyID, string strDestPos, string strBoolAttackMove)
	{
		AddTriggerEffect("Army Move");
		SetTriggerEffectParamArmy("SrcArmy", armyPlayerID, armyID);
		SetTriggerEffectParam("DstPoint", strDestPos);
		SetTriggerEffectParam("AttackMove", strBoolAttackMove);
	}

	/// <summary>
	/// Same effect as the four-argument overload plus an EventID parameter. The shorter overload
	/// writes no EventID at all rather than a default value.
	/// </summary>
	public void TriggerEffect_ArmyMove(int armyPlayerID, int armyID, string strDestPos, string strBoolAttackMove, int eventID)
	{
		AddTriggerEffect("Army Move");
		SetTriggerEffectParamArmy("SrcArmy", armyPlayerID, armyID);
		SetTriggerEffectParam("DstPoint", strDestPos);
		SetTriggerEffectParam("AttackMove", strBoolAttackMove);
		SetTriggerEffectParamInt("EventID", eventID);
	}

	public void TriggerEffect_ArmyDeploy(int armyPlayerID, int armyID, string strUnit, string strPos, int count, string strBoolClear)
	{
		// Forwards with a heading of 0, so the deploy effect always gets a Heading parameter.
		TriggerEffect_ArmyDeploy(armyPlayerID, armyID, strUnit, strPos, count, 0, strBoolClear);
	}

	public void TriggerEffect_ArmyDeploy(int armyPlayerID, int armyID, string strUnit, string strPos, int count, int heading, string strBoolClear)
	{
		AddTriggerEffect("Army Deploy");
		SetTriggerEffectParamArmy("SrcArmy", armyPlayerID, armyID);
		SetTriggerEffectParam("ProtoName", strUnit);
		SetTriggerEffectParam("Location", strPos);
		SetTriggerEffectParamInt("Count", count);
		SetTriggerEffectParamInt("Heading", heading);
		SetTriggerEffectParam("Clear", strBoolClear);
	}

	public void TriggerEffect_ArmySetStance(int armyPlayerID, int armyID, string stanceStr)
	{
		AddTriggerEffect("Army Set Stance");
		SetTriggerEffectParamArmy("SrcArmy", armyPlayerID, armyID);
		SetTriggerEffectParam("Stance", stanceStr);
	}

	public void TriggerEffect_Diplomacy(int player1ID, string strStatus, int player2ID)
	{
		AddTriggerEffect("Diplomacy");
		SetTriggerEffectParamInt("Player1", player1ID);
		SetTriggerEffectParam("Status", strStatus);
		SetTriggerEffectParamInt("Player2", player2ID);
	}

	/// <summary>
	/// Writes the same three parameters as TriggerEffect_Diplomacy; only the effect name differs.
	/// </summary>
	public void TriggerEffect_DiplomacyOneWay(int player1ID, string strStatus, int player2ID)
	{
		AddTriggerEffect("Diplomacy One Way");
		SetTriggerEffectParamInt("Player1", player1ID);
		SetTriggerEffectParam("Status", strStatus);
		SetTriggerEffectParamInt("Player2", player2ID);
	}

	public void TriggerEffect_GrantResources(int playerID, string strResource, int amount)
	{
		AddTriggerEffect("Grant Resources");
		SetTriggerEffectParamInt("PlayerID", playerID);
		SetTriggerEffectParam("ResName", strResource);
		SetTriggerEffectParamInt("Amount", amount);
	}

	/// <summary>
	/// The revealer name ties this effect to TriggerEffect_RevealerSetActiveState, which takes the
	/// same RevealerName parameter.
	/// </summary>
	public void TriggerEffect_RevealerCreate(int playerID, string strRevealerName, string strPos, float distLOS, string strBoolBlackmapOnly)
	{
		AddTriggerEffect("Revealer : Create");
		SetTriggerEffectParamInt("PlayerID", playerID);
		SetTriggerEffectParam("RevealerName", strRevealerName);
		SetTriggerEffectParam("RevealerLoc", strPos);
		SetTriggerEffectParamFloat("RevealerLOS", distLOS);
		SetTriggerEffectParam("BlackmapOnly", strBoolBlackmapOnly);
	}

	public void TriggerEffect_RevealerSetActiveState(string strRevealerName, string strBool)
	{
		AddTriggerEffect("Revealer : Set Active State");
		SetTriggerEffectParam("RevealerName", strRevealerName);
		SetTriggerEffectParam("ActiveState", strBool);
	}

	public void TriggerEffect_AIFunc(int playerID, string strFuncName, int parameter)
	{
		AddTriggerEffect("AI Func");
		SetTriggerEffectParamInt("PlayerID", playerID);
		SetTriggerEffectParam("FnName", strFuncName);
		SetTriggerEffectParamInt("Parameter", parameter);
	}

	public void TriggerEffect_UnitCreateMulti(int playerID, string strUnit, string strPos, int count, int heading)
	{
		AddTriggerEffect("Unit Create Multi");
		SetTriggerEffectParamInt("PlayerID", playerID);
		SetTriggerEffectParam("ProtoName", strUnit);
		SetTriggerEffectParam("Location", strPos);
		SetTriggerEffectParamInt("Count", count);
		SetTriggerEffectParamInt("Heading", heading);
	}

	/// <summary>
	/// Unlike UnitCreateMulti, this writes no Count or Heading parameter.
	/// </summary>
	public void TriggerEffect_UnitCreate(int playerID, string strUnit, string strPos)
	{
		AddTriggerEffect("Unit Create");
		SetTriggerEffectParamInt("PlayerID", playerID);
		SetTriggerEffectParam("ProtoName", strUnit);
		SetTriggerEffectParam("Location", strPos);
	}

	/// <summary>
	/// statusToSet is written as a plain int; the callers in this class pass m_TechStatusActive.
	/// </summary>
	public void TriggerEffect_SetTechStatus(int playerID, int techID, int statusToSet)
	{
		AddTriggerEffect("Set Tech Status");
		SetTriggerEffectParamInt("PlayerID", playerID);
		SetTriggerEffectParamInt("TechID", techID);
		SetTriggerEffectParamInt("Status", statusToSet);
	}

	/// <summary>
	/// The argument is named triggerID but is written to the EventID parameter, the same parameter
	/// the five-argument ArmyMove overload sets.
	/// </summary>
	public void TriggerEffect_FireEvent(int triggerID)
	{
		AddTriggerEffect("Fire Event");
		SetTriggerEffectParamInt("EventID", triggerID);
	}

	public void TriggerEffect_RenderFogBlackMap(string boolShowFog, string boolShowBlackMap)
	{
		AddTriggerEffect("Render Fog/Black Map");
		SetTriggerEffectParam("Fog", boolShowFog);
		SetTriggerEffectParam("Black", boolShowBlackMap);
	}

	public void TriggerEffect_PlaySoundSet(string strSetName)
	{
		AddTriggerEffect("Play SoundSet");
		SetTriggerEffectParam("SetName", strSetName);
	}

	/// <summary>
	/// The unit goes through SetTriggerEffectParamUnit rather than as a plain int, and the effect
	/// file name is passed unchanged.
	/// </summary>
	public void TriggerEffect_AttachEffect(int unitID, string filename)
	{
		AddTriggerEffect("Attach Effect");
		SetTriggerEffectParamUnit("SrcObject", unitID);
		SetTriggerEffectParam("Filename", filename);
	}

	/// <summary>
	/// Conditions use AddTriggerCondition and their own parameter setters, parallel to the effect
	/// helpers, so condition and effect parameters are written through separate calls.
	/// </summary>
	public void TriggerCondition_Timer(float seconds)
	{
		AddTriggerCondition("Timer");
		SetTriggerConditionParamFloat("Seconds", seconds);
	}

	/// <summary>
	/// strOp goes into the Op parameter unchanged; nothing here checks that it is a valid operator.
	/// </summary>
	public void TriggerCondition_PlayerPopulation(int playerID, string strOp, int count)
	{
		AddTriggerCondition("Player Population");
		SetTriggerConditionParamInt("PlayerID", playerID);
		SetTriggerConditionParam("Op", strOp);
		SetTriggerConditionParamInt("Count", count);
	}

	public void TriggerCondition_PlayerResource(int playerID, string strResource, string strOp, int amount)
	{
		AddTriggerCondition("Player Resource");
		SetTriggerConditionParamInt("PlayerID", playerID);
		SetTriggerConditionParam("ResName", strResource);
		SetTriggerConditionParam("Op", strOp);
		SetTriggerConditionParamInt("Amount", amount);
	}

	/// <summary>
	/// Lighting is chosen first, then each enemy team is set up, and the neutral unit changes run
	/// last, once, whether or not team setup threw. The UseDayNigthCycle flag picks the day-night
	/// cycle over a fixed lighting set.
	/// </summary>
	private void CommonMapSetup(bool bIsRepeat, bool bIsElite, bool bIsLegendary)
	{
		if (VariableGet("UseDayNigthCycle", resolve: false))
		{
			SetDayNigthCycle(bIsRepeat);
		}
		else
		{
			SetMapLighting(bIsRepeat);
		}
		// A missing variable yields the empty string, which throws straight into the catch, so
		// only the fallback team is set up.
		string strEnemyTeamIds = VariableGet("EnemyTeamID", string.Empty);
		int teamId;
		bool bTeamSetUp = false;
		try
		{
			if (string.IsNullOrEmpty(strEnemyTeamIds))
			{
				throw new Exception("Invalid EnemyTeamID");
			}
			string[] teamEntries = strEnemyTeamIds.Split(',');
			if (teamEntries.Length == 0)
			{
				throw new Exception("Invalid EnemyTeamID");
			}
			foreach (string strEntry in teamEntries)
			{
				// EnemyTeamID is a comma-separated list of 1-based team numbers, and each entry is
				// shifted to the 0-based id, so "2,3" sets up teams 1 and 2. Any entry that is
				// blank, not a number or out of int range throws into the fallback below, which sets
				// up team 1 only when no entry before it set up a team.
				teamId = Convert.ToInt32(strEntry) - 1;
				// A team is set up as soon as its entry parses. With "2,x", team 1 is already set
				// up when "x" throws, and the loop stops without trying any later entries.
				SetupAiEnemy(bIsRepeat, bIsElite, bIsLegendary, teamId);
				bTeamSetUp = true;
			}
		}
		catch (Exception)
		{
			Info("There wasn't a vaild EnemyTeamID");
			if (!bTeamSetUp)
			{
				teamId = 1;
				SetupAiEnemy(bIsRepeat, bIsElite, bIsLegendary, teamId);
			}
		}
		ModifyGuardians(bIsLegendary);
	}

	private void SetupAiEnemy(bool bIsRepeat, bool bIsElite, bool bIsLegendary, int teamId)
	{
		// The market manager and the DPS handlers are added on every run, while the extra boosts
		// are added only on a repeat run.
		AddMarketManager(bIsRepeat, bIsLegendary, teamId);
		AddDPSHandlers(bIsRepeat, bIsElite, bIsLegendary, teamId);
		if (bIsRepeat)
		{
			AddSpecialEnemyBoosts(bIsElite, bIsLegendary, teamId);
		}
	}

	/// <summary>
	/// Every change targets player 0 by number. Non-legendary runs modify four nugget unit types
	/// with the same melee DPS arguments, the Hippikon getting a higher health value. Legendary
	/// runs modify only the raider chief, and the four types are left untouched here.
	/// </summary>
	private void ModifyGuardians(bool bIsLegendary)
	{
		if (!bIsLegendary)
		{
			UtilsCT_ModifyUnitHealth(0, "Nugget_Npc_Hippikon", 2500f, 0f);
			UtilsCT_ModifyUnitMeleeDPS(0, "Nugget_Npc_Hippikon", 2f, 2f, 2f, 1f);
			UtilsCT_ModifyUnitHealth(0, "Nugget_Npc_GuardWolf", 800f, 0f);
			UtilsCT_ModifyUnitMeleeDPS(0, "Nugget_Npc_GuardWolf", 2f, 2f, 2f, 1f);
			UtilsCT_ModifyUnitHealth(0, "Nugget_Npc_BanditArcher", 800f, 0f);
			UtilsCT_ModifyUnitMeleeDPS(0, "Nugget_Npc_BanditArcher", 2f, 2f, 2f, 1f);
			UtilsCT_ModifyUnitHealth(0, "Nugget_Npc_BadariSlinger", 800f, 0f);
			UtilsCT_ModifyUnitMeleeDPS(0, "Nugget_Npc_BadariSlinger", 2f, 2f, 2f, 1f);
		}
		else
		{
			UtilsCT_ModifyUnitHealth(0, "Nugget_Npc_RaiderChief", 1200f, 0f);
			UtilsCT_ModifyUnitMeleeDPS(0, "Nugget_Npc_RaiderChief", 2f, 1f, 1f, 1f);
		}
	}

	/// <summary>
	/// A non-empty lighting variable wins on first and repeat runs alike. Without it, a first run
	/// returns and sets nothing, while a repeat run draws a set from RandInt(1, 4).
	/// </summary>
	private void SetMapLighting(bool bIsRepeat)
	{
		string strLightSet = VariableGet("lighting", "");
		if (!string.IsNullOrEmpty(strLightSet))
		{
			Info("SetMapLighting: NonRandom: LightSet:[" + strLightSet + "]");
			SetLightingSet(strLightSet);
		}
		else
		{
			if (!bIsRepeat)
			{
				return;
			}
			switch (RandInt(1, 4))
			{
			case 1:
			{
				// The region check ignores case, so "minoan crete" also gets MinoanMorning; every
				// other region gets Morning.
				strLightSet = string.Compare(region, "Minoan Crete", StringComparison.OrdinalIgnoreCase) == 0 ? "MinoanMorning" : "Morning";
				break;
			}
			case 2:
				strLightSet = "Noon";
				break;
			case 3:
				strLightSet = "Afternoon";
				break;
			case 4:
				strLightSet = "Evening";
				break;
			default:
				strLightSet = "INVALID";
				break;
			}
			Info("SetMapLighting: Random: LightSet:[" + strLightSet + "]");
			SetLightingSet(strLightSet);
		}
	}

	/// <summary>
	/// First runs always start the cycle at 1, so each first run opens the same way. Repeat runs
	/// draw the start from RandInt(1, 4), and the three other arguments are fixed.
	/// </summary>
	private void SetDayNigthCycle(bool bIsRepeat)
	{
		int startingTod = bIsRepeat ? RandInt(1, 4) : 1;
		Info("SetDayNigthCycle: StartingTod:[" + startingTod + "]");
		UtilsCT_StartDayNightCycle(startingTod, 120f, 230f, 350f);
	}

	/// <summary>
	/// Only the fifth argument varies. Legendary is checked before repeat, so a legendary repeat
	/// run gets 800, a plain repeat run 500 and a first run 350.
	/// </summary>
	private void AddMarketManager(bool bIsRepeat, bool bIsLegendary, int nTeam)
	{
		if (bIsLegendary)
		{
			UtilsEC_AddMarketManager(nTeam, 1500, 1000, -1000, 800, 20f);
		}
		else if (bIsRepeat)
		{
			UtilsEC_AddMarketManager(nTeam, 1500, 1000, -1000, 500, 20f);
		}
		else
		{
			UtilsEC_AddMarketManager(nTeam, 1500, 1000, -1000, 350, 20f);
		}
	}

	/// <summary>
	/// The outer loop starts at index 1, so player 0 is never tuned as an enemy, while the inner
	/// loop starts at 0. For each AI player i on the team, the melee and ranged lists are fetched
	/// once. The DPS changes and toggles then run once per human player j, so two humans mean two
	/// full rounds of calls for the same AI.
	/// </summary>
	private void AddDPSHandlers(bool bIsRepeat, bool bIsElite, bool bIsLegendary, int nTeam)
	{
		for (int i = 1; i < cNumberPlayers; i++)
		{
			if (GetPlayerTeam(i) != nTeam || IsPlayerHuman(i))
			{
				continue;
			}
			Info("SetEnemyDPSHandlers: player:[" + i + "] team: [" + nTeam + "]");
			List<string> protounits = UtilsCH_GetMilitaryByAttackType(i, UnitAttackInfo.Melee);
			List<string> rangedProtounits = UtilsCH_GetMilitaryByAttackType(i, UnitAttackInfo.Ranged);
			for (int j = 0; j < cNumberPlayers; j++)
			{
				if (!IsPlayerHuman(j))
				{
					continue;
				}
				// Legendary takes precedence over repeat and elite. It uses -0.2 on all four DPS
				// values, then toggles of 0.1 at 30, 40 and 50 and 0.2 at 80, 120, 160 and 180,
				// melee first and then ranged.
				if (bIsLegendary)
				{
					UtilsCT_ModifyUnitDPS(i, protounits, -0.2f, -0.2f, -0.2f, -0.2f);
					UtilsCT_ModifyUnitDPS(i, rangedProtounits, -0.2f, -0.2f, -0.2f, -0.2f, isMelee: false);
					UtilsCT_SetDPSPopCheckToggle(0.1f, protounits, i, j, 30);
					UtilsCT_SetDPSPopCheckToggle(0.1f, protounits, i, j, 40);
					UtilsCT_SetDPSPopCheckToggle(0.1f, protounits, i, j, 50);
					UtilsCT_SetDPSPopCheckToggle(0.2f, protounits, i, j, 80);
					UtilsCT_SetDPSPopCheckToggle(0.2f, protounits, i, j, 120);
					UtilsCT_SetDPSPopCheckToggle(0.2f, protounits, i, j, 160);
					UtilsCT_SetDPSPopCheckToggle(0.2f, protounits, i, j, 180);
					UtilsCT_SetDPSPopCheckToggle(0.1f, rangedProtounits, i, j, 30, isMelee: false);
					UtilsCT_SetDPSPopCheckToggle(0.1f, rangedProtounits, i, j, 40, isMelee: false);
					UtilsCT_SetDPSPopCheckToggle(0.1f, rangedProtounits, i, j, 50, isMelee: false);
					UtilsCT_SetDPSPopCheckToggle(0.2f, rangedProtounits, i, j, 80, isMelee: false);
					UtilsCT_SetDPSPopCheckToggle(0.2f, rangedProtounits, i, j, 120, isMelee: false);
					UtilsCT_SetDPSPopCheckToggle(0.2f, rangedProtounits, i, j, 160, isMelee: false);
					UtilsCT_SetDPSPopCheckToggle(0.2f, rangedProtounits, i, j, 180, isMelee: false);
					continue;
				}
				// The elite flag only matters in this branch: an elite repeat run uses -0.5 and a
				// plain repeat run -0.2. Toggles are 0.1 at 30, 0.05 at 40 and 50, and 0.1 at 80,
				// 120 and 160.
				if (bIsRepeat)
				{
					float dpsDelta = -0.2f;
					if (bIsElite)
					{
						dpsDelta = -0.5f;
					}
					UtilsCT_ModifyUnitDPS(i, protounits, dpsDelta, dpsDelta, dpsDelta, dpsDelta);
					UtilsCT_ModifyUnitDPS(i, rangedProtounits, dpsDelta, dpsDelta, dpsDelta, dpsDelta, isMelee: false);
					UtilsCT_SetDPSPopCheckToggle(0.1f, protounits, i, j, 30);
					UtilsCT_SetDPSPopCheckToggle(0.05f, protounits, i, j, 40);
					UtilsCT_SetDPSPopCheckToggle(0.05f, protounits, i, j, 50);
					UtilsCT_SetDPSPopCheckToggle(0.1f, rangedProtounits, i, j, 30, isMelee: false);
					UtilsCT_SetDPSPopCheckToggle(0.05f, rangedProtounits, i, j, 40, isMelee: false);
					UtilsCT_SetDPSPopCheckToggle(0.05f, rangedProtounits, i, j, 50, isMelee: false);
					UtilsCT_SetDPSPopCheckToggle(0.1f, protounits, i, j, 80);
					UtilsCT_SetDPSPopCheckToggle(0.1f, protounits, i, j, 120);
					UtilsCT_SetDPSPopCheckToggle(0.1f, protounits, i, j, 160);
					UtilsCT_SetDPSPopCheckToggle(0.1f, rangedProtounits, i, j, 80, isMelee: false);
					UtilsCT_SetDPSPopCheckToggle(0.1f, rangedProtounits, i, j, 120, isMelee: false);
					UtilsCT_SetDPSPopCheckToggle(0.1f, rangedProtounits, i, j, 160, isMelee: false);
				}
				else
				{
					// First runs use -0.3 on all four values and only four thresholds, 40 to 70,
					// with 0.05 at the middle two.
					UtilsCT_ModifyUnitDPS(i, protounits, -0.3f, -0.3f, -0.3f, -0.3f);
					UtilsCT_ModifyUnitDPS(i, rangedProtounits, -0.3f, -0.3f, -0.3f, -0.3f, isMelee: false);
					UtilsCT_SetDPSPopCheckToggle(0.1f, protounits, i, j, 40);
					UtilsCT_SetDPSPopCheckToggle(0.05f, protounits, i, j, 50);
					UtilsCT_SetDPSPopCheckToggle(0.05f, protounits, i, j, 60);
					UtilsCT_SetDPSPopCheckToggle(0.1f, protounits, i, j, 70);
					UtilsCT_SetDPSPopCheckToggle(0.1f, rangedProtounits, i, j, 40, isMelee: false);
					UtilsCT_SetDPSPopCheckToggle(0.05f, rangedProtounits, i, j, 50, isMelee: false);
					UtilsCT_SetDPSPopCheckToggle(0.05f, rangedProtounits, i, j, 60, isMelee: false);
					UtilsCT_SetDPSPopCheckToggle(0.1f, rangedProtounits, i, j, 70, isMelee: false);
				}
			}
		}
	}

	private void AddSpecialEnemyBoosts(bool bIsElite, bool bIsLegendary, int nTeam)
	{
		AddSpecialEnemyBoosts(bIsElite, bIsLegendary, nTeam, upgradeTech: true);
	}

	/// <summary>
	/// Targets the same AI players as AddDPSHandlers. Each fortress gets 15000 health. Legendary
	/// also passes all-zero ranged DPS arguments for the fortress and sets guardtower health to
	/// 5000 with all-zero ranged DPS arguments.
	/// </summary>
	private void AddSpecialEnemyBoosts(bool bIsElite, bool bIsLegendary, int nTeam, bool upgradeTech)
	{
		for (int i = 1; i < cNumberPlayers; i++)
		{
			if (GetPlayerTeam(i) != nTeam || IsPlayerHuman(i))
			{
				continue;
			}
			UtilsCT_ModifyUnitHealth(i, UtilsCH_GetFortress(i), 15000f, 0f);
			if (bIsLegendary)
			{
				UtilsCT_ModifyUnitRangedDPS(i, UtilsCH_GetFortress(i), 0f, 0f, 0f, 0f);
			}
			if (bIsLegendary)
			{
				UtilsCT_ModifyUnitHealth(i, UtilsCH_GetGuardtower(i), 5000f, 0f);
				UtilsCT_ModifyUnitRangedDPS(i, UtilsCH_GetGuardtower(i), 0f, 0f, 0f, 0f);
			}
			// The SetWallsAndTowersToAgeS variable wins regardless of difficulty. Otherwise only
			// elite or legendary runs get a per-player trigger that activates the wall and tower
			// misc techs for ages 1 to 4, two effects per age, eight in all.
			if (VariableGet("SetWallsAndTowersToAgeS", resolve: false))
			{
				SetWallsAndTowersToAgeS(i);
			}
			else if (bIsElite || bIsLegendary)
			{
				CreateTrigger("p" + i + "setWallsAndTowersToAge4");
				for (int j = 1; j <= 4; j++)
				{
					TriggerEffect_SetTechStatus(i, UtilsCH_GetMiscTechByTypeAndAge(i, MiscTechType.TechWAL, j), m_TechStatusActive);
					TriggerEffect_SetTechStatus(i, UtilsCH_GetMiscTechByTypeAndAge(i, MiscTechType.TechTOW, j), m_TechStatusActive);
				}
			}
			// With upgradeTech false, the player keeps the health, DPS and wall changes above but
			// gets no timed tech upgrades.
			if (!upgradeTech)
			{
				continue;
			}
			float level1Delay = 480f;
			float level2Delay = 900f;
			float level3Delay = 1200f;
			float level4Delay = 1800f;
			// Legendary halves each delay: 480 becomes 240, 900 becomes 450, 1200 becomes 600 and
			// 1800 becomes 900.
			if (bIsLegendary)
			{
				level1Delay = 240f;
				level2Delay = 450f;
				level3Delay = 600f;
				level4Delay = 900f;
			}
			UtilsCH_UpgradeTech(i, new TechLevelSet(1), level1Delay);
			UtilsCH_UpgradeTech(i, new TechLevelSet(2), level2Delay);
			UtilsCH_UpgradeTech(i, new TechLevelSet(3), level3Delay);
			UtilsCH_UpgradeTech(i, new TechLevelSet(4), level4Delay);
		}
	}

	/// <summary>
	/// One trigger per player, named with the player number so that triggers for different players
	/// get different names. Three tech ids are set for every civ, then UtilsCH_IsCivMatching picks
	/// one of two sets of four, and both sets end with 302.
	/// </summary>
	private void SetWallsAndTowersToAgeS(int playerId)
	{
		CreateTrigger("p" + playerId + "setWallsAndTowersToAgeS");
		TriggerEffect_SetTechStatus(playerId, 53, m_TechStatusActive);
		TriggerEffect_SetTechStatus(playerId, 54, m_TechStatusActive);
		TriggerEffect_SetTechStatus(playerId, 268, m_TechStatusActive);
		if (UtilsCH_IsCivMatching(playerId, 5))
		{
			TriggerEffect_SetTechStatus(playerId, 1502, m_TechStatusActive);
			TriggerEffect_SetTechStatus(playerId, 1503, m_TechStatusActive);
			TriggerEffect_SetTechStatus(playerId, 1504, m_TechStatusActive);
			TriggerEffect_SetTechStatus(playerId, 302, m_TechStatusActive);
		}
		else
		{
			TriggerEffect_SetTechStatus(playerId, 57, m_TechStatusActive);
			TriggerEffect_SetTechStatus(playerId, 58, m_TechStatusActive);
			TriggerEffect_SetTechStatus(playerId, 59, m_TechStatusActive);
			TriggerEffect_SetTechStatus(playerId, 302, m_TechStatusActive);
		}
	}

	/// <summary>
	/// Optionally queues a tech upgrade for the age. Then, for an age of 1 or more, it creates a
	/// trigger that sets the age tech for each age from 2 up to age active.
	/// </summary>
	private void ForcePlayerAgeUp(int playerId, int age, bool upgradeTech)
	{
		if (upgradeTech)
		{
			TechLevelSet techLevel = new TechLevelSet(age);
			UtilsCH_UpgradeTech(playerId, techLevel);
		}
		if (age >= 1)
		{
			CreateTrigger("UtilsCeleste_Force_Age_" + age + "_P" + playerId, true, true, false, 4, false, false);
			// The civ part of the loop condition does not depend on i, so the loop runs fully or
			// not at all. For civ 2 it adds no effects, and for civ 5 it skips only when age is 2.
			// Age 3 with civ 5 sets ages 2 and 3; age 1 creates the trigger with no effects.
			for (int i = 2; i <= age && (!UtilsCH_IsCivMatching(playerId, 2) && (age != 2 || !UtilsCH_IsCivMatching(playerId, 5))); i++)
			{
				TriggerEffect_SetTechStatus(playerId, UtilsCH_GetAgeTechID(playerId, i), m_TechStatusActive);
			}
		}
	}

	/// <summary>
	/// Steps run in a fixed order. The flags and scenarioFile are read before any setup, and a
	/// missing scenarioFile sets a failure status and returns before PreInitSetup, so no terrain or
	/// objects are loaded. Terrain is picked before InitializeFromScenario, and the classes and
	/// constraints exist before PlaceExternalObjects receives questTargets.
	/// </summary>
	public override void Main()
	{
		UtilsGT_PreInit();
		SetStatusText("", 0.01f);
		_bIsRepeat = VariableGet("IsREPEAT", resolve: false);
		_bIsElite = VariableGet("bIsELITE", resolve: false);
		_bIsLegendary = VariableGet("IsLEGENDARY", resolve: false);
		string strScenarioFile = VariableGet("scenarioFile", "");
		if (string.IsNullOrEmpty(strScenarioFile))
		{
			SetStatusText("Failed to load. Invalid scenarioFile.", 1f);
			return;
		}
		PreInitSetup();
		GetTerrain("Greek Inland");
		InitializeFromScenario(strScenarioFile);
		SetSkipBeautify(skipBeautify: true);
		Class questTargets = new Class("questTargets");
		Class nuggets = new Class("nuggets");
		// Two named distance constraints are built against the classes, 30 for quest targets and 5
		// for nuggets.
		new ClassDistanceConstraint("quest target constraint", questTargets, 30f);
		new ClassDistanceConstraint("avoidNuggets", nuggets, 5f);
		PlaceExternalObjects(questTargets);
		UtilsGT_Init();
		// A coop player id of -1 is treated as none. The map counts as coop only when an id is set
		// and that player is human, checked after UtilsGT_Init and before PostInitSetup.
		_isMapCoop = _coopPlayerId != -1 && IsPlayerHuman(_coopPlayerId);
		PostInitSetup();
		SetStatusText("Done.", 1f);
	}
}
