/*
 * Two setup steps and the fields of the partial RMScript that the UtilsCH, UtilsCT and UtilsGT
 * methods read. PreInitSetup turns the scenario's Greek and Egyptian starting buildings and
 * villagers into those of the main and co-op players' civs, and those of player 2 when the co-op
 * player is not human. PostInitSetup logs the map settings and runs CommonMapSetup. It then adds
 * one immediately run trigger that sets the start tech of the main, co-op and ally civs, and one
 * timed trigger that assigns player 2's fortress hitpoints, plus its walls on elite or legendary
 * runs. The tech tables, trigger name counters and guardian-tier constants below are indexed by
 * civ row, level or tier.
 */
using System.Collections.Generic;
public partial class RMScript : RandomMap
{
/// <summary>
/// Each call keeps the suffix after the first underscore and swaps the prefix for the player's civ,
/// so Eg_Bldg_House for a Norse co-op player becomes No_Bldg_House. A player whose civ is not in
/// m_CivNames, or who is not in the game, keeps the scenario's unit.
/// </summary>
private void PreInitSetup()
    {
		// The co-op player, id 3, starts on the scenario's Egyptian units, and the main player, id
		// 1, on its Greek ones.
		UtilsCH_ReplaceUnitToMatchPlayerCiv("Eg_Bldg_TownCenter", _coopPlayerId);
		UtilsCH_ReplaceUnitToMatchPlayerCiv("Eg_Bldg_Storehouse", _coopPlayerId);
		UtilsCH_ReplaceUnitToMatchPlayerCiv("Eg_Bldg_House", _coopPlayerId);
		UtilsCH_ReplaceUnitToMatchPlayerCiv("Eg_Bldg_Barracks", _coopPlayerId);
		UtilsCH_ReplaceUnitToMatchPlayerCiv("Eg_Civ_Villager", _coopPlayerId);

		UtilsCH_ReplaceUnitToMatchPlayerCiv("Gr_Bldg_TownCenter", _mainPlayerId);
		UtilsCH_ReplaceUnitToMatchPlayerCiv("Gr_Bldg_Storehouse", _mainPlayerId);
		UtilsCH_ReplaceUnitToMatchPlayerCiv("Gr_Bldg_House", _mainPlayerId);
		UtilsCH_ReplaceUnitToMatchPlayerCiv("Gr_Bldg_Barracks", _mainPlayerId);
		UtilsCH_ReplaceUnitToMatchPlayerCiv("Gr_Civ_Villager", _mainPlayerId);

		// Player 2 gets the Egyptian units converted only when player 3 is not human. With no
		// player 3 at all IsPlayerHuman is false too, so player 2 is converted, giving five
		// replacements beside the main player's five.
		if (IsPlayerHuman(_coopPlayerId) == false)
		{
			UtilsCH_ReplaceUnitToMatchPlayerCiv("Eg_Bldg_TownCenter", 2);
			UtilsCH_ReplaceUnitToMatchPlayerCiv("Eg_Bldg_Storehouse", 2);
			UtilsCH_ReplaceUnitToMatchPlayerCiv("Eg_Bldg_House", 2);
			UtilsCH_ReplaceUnitToMatchPlayerCiv("Eg_Bldg_Barracks", 2);
			UtilsCH_ReplaceUnitToMatchPlayerCiv("Eg_Civ_Villager", 2);
		}

    }
    /// <summary>
    /// Reads _bIsRepeat, _bIsElite, _bIsLegendary, _isMapCoop, region and the three player ids, so
    /// these must hold their values before the call.
    /// </summary>
    private void PostInitSetup()
    {

		// On a co-op map the log line also names CoopPlayerID; otherwise it ends at MainPlayerID.
		if (_isMapCoop)
        {
			Info("MAP SETTINGS: bIsREPEAT:[" + _bIsRepeat + "], bIsELITE:[" + _bIsElite + "], bIsLEGENDARY:[" + _bIsLegendary + "], region:[" + region
				+ "], MainPlayerID:[" + _mainPlayerId + "], CoopPlayerID:[" + _coopPlayerId + "]"
			);
		}
		else
		{
			Info("MAP SETTINGS: bIsREPEAT:[" + _bIsRepeat + "], bIsELITE:[" + _bIsElite + "], bIsLEGENDARY:[" + _bIsLegendary + "], region:[" + region
				+ "], MainPlayerID:[" + _mainPlayerId + "]"
			);
		}

		// !! DIFFICULTY AND REPEAT SETUP !!
		CommonMapSetup(_bIsRepeat, _bIsElite, _bIsLegendary);

		// CIV CULTURE TECH STARTUP TRIGGERS:
		string playerCiv = GetPlayerCiv(_mainPlayerId);
		string coopPlayerCiv = GetPlayerCiv(_coopPlayerId);
		string allyPlayerCiv = GetPlayerCiv(_allyPlayerId);

		// The effects of the three switches below go to this trigger because it is the last one
		// created, and it runs immediately. Creating another trigger before them would give the
		// effects to that one instead.
		CreateTrigger("SetPlayerAge", true, true);

        // Only six civs are matched, so Egyptian and Babylonian players get no start tech here.
        // Each id equals the first entry of the civ's m_TechData_ChampionAge row, as Celtic 1777
        // in row 2.
        switch (playerCiv)
		{
			case "Greek":
				TriggerEffect_SetTechStatus(_mainPlayerId, 0, m_TechStatusActive);
				break;
			case "Celtic":
				TriggerEffect_SetTechStatus(_mainPlayerId, 1777, m_TechStatusActive);
				break;
			case "Persian":
				TriggerEffect_SetTechStatus(_mainPlayerId, 1757, m_TechStatusActive);
				break;
			case "Roman":
				TriggerEffect_SetTechStatus(_mainPlayerId, 1917, m_TechStatusActive);
				break;
			case "Norse":
				TriggerEffect_SetTechStatus(_mainPlayerId, 1744, m_TechStatusActive);
				break;
			case "Indian":
				TriggerEffect_SetTechStatus(_mainPlayerId, 1573, m_TechStatusActive);
				break;
		}

		// Same mapping for the co-op player, id 3.
		switch (coopPlayerCiv)
		{
			case "Greek":
				TriggerEffect_SetTechStatus(_coopPlayerId, 0, m_TechStatusActive);
				break;
			case "Celtic":
				TriggerEffect_SetTechStatus(_coopPlayerId, 1777, m_TechStatusActive);
				break;
			case "Persian":
				TriggerEffect_SetTechStatus(_coopPlayerId, 1757, m_TechStatusActive);
				break;
			case "Roman":
				TriggerEffect_SetTechStatus(_coopPlayerId, 1917, m_TechStatusActive);
				break;
			case "Norse":
				TriggerEffect_SetTechStatus(_coopPlayerId, 1744, m_TechStatusActive);
				break;
			case "Indian":
				TriggerEffect_SetTechStatus(_coopPlayerId, 1573, m_TechStatusActive);
				break;
		}

		// And for the ally, id 4, which gets its start tech whether human or computer.
		switch (allyPlayerCiv)
		{
			case "Greek":
				TriggerEffect_SetTechStatus(_allyPlayerId, 0, m_TechStatusActive);
				break;
			case "Celtic":
				TriggerEffect_SetTechStatus(_allyPlayerId, 1777, m_TechStatusActive);
				break;
			case "Persian":
				TriggerEffect_SetTechStatus(_allyPlayerId, 1757, m_TechStatusActive);
				break;
			case "Roman":
				TriggerEffect_SetTechStatus(_allyPlayerId, 1917, m_TechStatusActive);
				break;
			case "Norse":
				TriggerEffect_SetTechStatus(_allyPlayerId, 1744, m_TechStatusActive);
				break;
			case "Indian":
				TriggerEffect_SetTechStatus(_allyPlayerId, 1573, m_TechStatusActive);
				break;
		}


        // Legendary is tested first, so a run with both elite and legendary set gets only the
        // legendary trigger. Every branch targets player 2, waits three seconds on its timer and
        // then assigns absolute hitpoints.
        if (_bIsLegendary)
        {
            CreateTrigger("NerfLegendaryBuildings", true, true);
            TriggerCondition_Timer(3.0f);
            // Only legendary also sets the guard tower, making seven hitpoint assignments against
            // elite's six and a normal run's one.
            TriggerEffect_ModifyProtounit(2, "In_Bldg_GuardTower", ModifyProtoUnitFields.Hitpoints, 5640, "Assign");
            TriggerEffect_ModifyProtounit(2, "In_Bldg_Fortress", ModifyProtoUnitFields.Hitpoints, 22450, "Assign");
            TriggerEffect_ModifyProtounit(2, "In_WallConnector", ModifyProtoUnitFields.Hitpoints, 10500, "Assign");
            TriggerEffect_ModifyProtounit(2, "In_WallStraight1", ModifyProtoUnitFields.Hitpoints, 10500, "Assign");
            TriggerEffect_ModifyProtounit(2, "In_WallStraight2", ModifyProtoUnitFields.Hitpoints, 10500, "Assign");
            TriggerEffect_ModifyProtounit(2, "In_WallStraight5", ModifyProtoUnitFields.Hitpoints, 10500, "Assign");
            TriggerEffect_ModifyProtounit(2, "In_WallGate", ModifyProtoUnitFields.Hitpoints, 10500, "Assign");
        }
        else if (_bIsElite)
        {
            CreateTrigger("NerfEliteBuildings", true, true);
            TriggerCondition_Timer(3.0f);
            // Elite gives walls and gate 5000, half of legendary's 10500, and the fortress 16450
            // against legendary's 22450.
            TriggerEffect_ModifyProtounit(2, "In_Bldg_Fortress", ModifyProtoUnitFields.Hitpoints, 16450, "Assign");
            TriggerEffect_ModifyProtounit(2, "In_WallConnector", ModifyProtoUnitFields.Hitpoints, 5000, "Assign");
            TriggerEffect_ModifyProtounit(2, "In_WallStraight1", ModifyProtoUnitFields.Hitpoints, 5000, "Assign");
            TriggerEffect_ModifyProtounit(2, "In_WallStraight2", ModifyProtoUnitFields.Hitpoints, 5000, "Assign");
            TriggerEffect_ModifyProtounit(2, "In_WallStraight5", ModifyProtoUnitFields.Hitpoints, 5000, "Assign");
            TriggerEffect_ModifyProtounit(2, "In_WallGate", ModifyProtoUnitFields.Hitpoints, 5000, "Assign");
        }
        else 
        {
            CreateTrigger("NerfFortress", true, true);
            TriggerCondition_Timer(3.0f);
            // On a normal run only the fortress changes, to 10450.
            TriggerEffect_ModifyProtounit(2, "In_Bldg_Fortress", ModifyProtoUnitFields.Hitpoints, 10450, "Assign");
        }
    }
	public Dictionary<string, TerrainData> terrainList = new Dictionary<string, TerrainData>();

	public Dictionary<TerrainPickerRegionType, AnimalCollective> animalList = new Dictionary<TerrainPickerRegionType, AnimalCollective>();

    RunOnce playerGroupingClass = new RunOnce("player Grouping");

	//-------------[Popup Messages]--------------------------------
	string m_PopupTextResourceBonus = "{61954}";

	//------------[Runtime]-------------
	int m_CurrentCTTriggerIndex = 1001;
	/// <summary>
	/// These two counters only number the names of UtilsCT_ and UtilsCH_ triggers. Each starts at
	/// 1001 and grows by one per trigger. The trigger id itself comes from CreateTrigger, so the
	/// counters need not match it.
	/// </summary>
	int m_CurrentCHTriggerIndex = 1001;

	//---------------[Tech Research Status]-------------------
	int m_TechStatusActive = 2;
	int m_TechStatusObtainable = 1;

	/// <summary>
	/// One start tech per civ, in m_CivNames order; this is level 1 of UtilsCH_UpgradeTech.
	/// </summary>
	int[] m_TechData_Start = {
		74, 113, 780, 833, 1916, 1420, 1576, 2364
	};
	/// <summary>
	/// Rows are civs in m_CivNames order and columns are ages 2 to 4, read by UtilsCH_GetAgeTechID
	/// as [civ, age - 2].
	/// </summary>
	int[,] m_TechData_Age = new int[,] {
		{0, 1, 2},
		{110, 111, 112},
		{773, 774, 775},
		{830, 831, 832},
		{1917, 1918, 1919},
		{1483, 1418, 1419},
		{1573, 1574, 1575},
		{2365, 2366, 2367}
	};
	/// <summary>
	/// Rows are civs and columns are upgrade levels 2 to 4 of UtilsCH_UpgradeTech. For an Indian
	/// player, row 7, levels 1 to 4 give 2364, 2365, 2467 and 2468.
	/// </summary>
	int[,] m_TechData_ChampionAge = new int[,] {
		{0, 1498, 1179},
		{110, 111, 112},
		{1777, 1499, 1181},
		{1757, 1500, 1180},
		{1917, 1992, 1993},
		{1483, 1501, 1505},
		{1744, 1646, 1648},
		{2365, 2467, 2468}
	};
	int[,] m_TechData_DummyAge = new int[,] {
		{-1, -1, -1},
		{442, 443, 444},
		{-1, -1, -1},
		{-1, -1, -1},
		{-1, -1, -1},
		{1484, -1, -1},
		{-1, -1, -1},
		{-1, -1, -1}
	};

	/// <summary>
	/// Also only a name counter, for UtilsGT_ triggers.
	/// </summary>
	int _gtCurrentTrackingIndex = 1001;
	/// <summary>
	/// The tier is (clamp(level, 20, 40) - 20) / 5. Levels 20 to 24 are tier 0, and only level 40
	/// reaches tier 4, the last index of the nugget arrays. A level 27 player is tier 1, which
	/// gives guardians 180 hitpoints.
	/// </summary>
	readonly int _gtLevelsPerTier = 5;
	readonly int _gtMaxPlayerLevel = 40;
	/// <summary>
	/// Indexed by tier 0 to 4, so each of the three arrays needs five entries.
	/// </summary>
	readonly float[] _gtNuggetHp = new float[]{150.0f, 180.0f, 225.0f, 450.0f, 700.0f};
	readonly float[] _gtNuggetMeleeDps = new float[]{0.18f, 0.18f, 0.27f, 0.55f, 0.7f};
	readonly float[] _gtNuggetRangedDps = new float[]{0.15f, 0.15f, 0.27f, 0.55f, 0.7f};
	/// <summary>
	/// Name of the quest variable that UtilsGT_Init sets to the tier index.
	/// </summary>
	readonly string _gtPlayerTier = "GT_PlayerTier";
	readonly int _gtStartingPlayerLevel = 20;

	/// <summary>
	/// Fixed seats: 1 main, 3 co-op, 4 ally. Player 2 is written as a literal in the replacement
	/// and nerf calls above.
	/// </summary>
	int _mainPlayerId = 1;
	int _coopPlayerId = 3;
	int _allyPlayerId = 4;
	bool _bIsRepeat;
	bool _bIsElite;
	bool _bIsLegendary;
	bool _isMapCoop;

}
