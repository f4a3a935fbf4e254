/*
 * Drives RMScript through the stub host and checks the lines it writes to Output. Players builds a
 * four-player game, and Run sets scenarioFile and any name=value variables before calling Main.
 * Triggers cuts the output into one list per trigger, so a test can assert a trigger's header,
 * conditions and effects by position. FixedRandom pins RandInt, which makes the random choices of
 * repeat runs give fixed output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class RMScriptTests
{
	// RandInt answers with this value.
	class FixedRandom : Random
	{
		readonly int m_Value;

		public FixedRandom(int value)
		{
			m_Value = value;
		}

		/// <summary>
		/// Only the two-argument Next is overridden, which is the one RandInt calls. It ignores
		/// both bounds, so FixedRandom(4) makes every RandInt return 4 whatever its range.
		/// </summary>
		public override int Next(int minValue, int maxValue) => m_Value;
	}

	// The README's players: 1 main, 2 the enemy, 3 co-op, 4 ally; teams are 0-based here.
	static RMScript Players(string mainCiv = "Greek", string enemyCiv = "Indian", string coopCiv = "Egyptian", bool coopHuman = true, string allyCiv = "Persian", int mainLevel = 27)
	{
		// The main player's level 27 gives guardian tier 1. Teams are 0-based, so main, co-op and
		// ally share team 0 and the enemy alone is on team 1.
		RMScript script = new RMScript();
		script.AddPlayer(mainCiv, true, 0, mainLevel);
		script.AddPlayer(enemyCiv, false, 1, 30);
		script.AddPlayer(coopCiv, coopHuman, 0, 22);
		script.AddPlayer(allyCiv, false, 0, 20);
		return script;
	}

	static List<string> Run(RMScript script, params string[] variables)
	{
		// Every run gets a valid scenarioFile; a test that calls Main without Run takes the
		// failure path instead.
		script.Variables["scenarioFile"] = "Quest01";
		foreach (string variable in variables)
		{
			// "EnemyTeamID=" splits into the name and an empty value, which the invalid-id theory
			// relies on.
			string[] pair = variable.Split('=');
			script.Variables[pair[0]] = pair[1];
		}
		script.Main();
		// Returns the script's own Output list, not a copy.
		return script.Output;
	}

	// Each trigger whose name starts with namePrefix: its own line, then its conditions and effects.
	static List<List<string>> Triggers(List<string> output, string namePrefix)
	{
		List<List<string>> triggers = new List<List<string>>();
		List<string> current = null;
		foreach (string line in output)
		{
			if (line.StartsWith("Trigger "))
			{
				// Word 2 of a header such as "Trigger 12: UtilsEC_p2_FoodToWood Active=True ..."
				// is the name. A header without the prefix sets current to null, so its lines are
				// dropped.
				current = line.Split(' ')[2].StartsWith(namePrefix) ? new List<string> { line } : null;
				if (current != null)
				{
					triggers.Add(current);
				}
			}
			else if (line.StartsWith("  "))
			{
				// Indented lines are the conditions and effects of the last header.
				current?.Add(line);
			}
			else
			{
				// Any other line, such as an Info line or a recorded call, ends the trigger, so
				// later lines are not credited to it.
				current = null;
			}
		}
		return triggers;
	}

	/// <summary>
	/// "Trigger 12:" gives 12.
	/// </summary>
	static int TriggerID(List<string> trigger) => int.Parse(trigger[0].Split(' ')[1].TrimEnd(':'));

	/// <summary>
	/// Empty entries are removed, so a theory's "" case passes no variables.
	/// </summary>
	static string[] Split(string variables) => variables.Split(' ', StringSplitOptions.RemoveEmptyEntries);

	[Fact]
	public void QuestMapIsBuiltFromItsScenarioOrNotAtAll()
	{
		List<string> output = Run(Players());
		Assert.Contains("GetTerrain(Greek Inland)", output);
		Assert.Contains("InitializeFromScenario(Quest01)", output);
		Assert.Contains("SetSkipBeautify(True)", output);
		Assert.Contains("PlaceExternalObjects(questTargets)", output);
		Assert.Equal("Status: Done. (1)", output[^1]);

		// Without Run no scenarioFile is set, and the whole output is the two status lines, so
		// nothing is built.
		RMScript script = Players();
		script.Main();
		Assert.Equal(new[] { "Status:  (0.01)", "Status: Failed to load. Invalid scenarioFile. (1)" }, script.Output);
	}

	[Fact]
	public void StartingUnitsBecomeThePlayersCivUnits()
	{
		// A Norse main player turns Gr_ units into No_, and a Celtic co-op player turns Eg_ into
		// Ce_: five units each, ten in all.
		List<string> output = Run(Players(mainCiv: "Norse", coopCiv: "Celtic"));
		Assert.Contains("ReplaceProtoUnit(Gr_Bldg_TownCenter, 1, No_Bldg_TownCenter)", output);
		Assert.Contains("ReplaceProtoUnit(Eg_Civ_Villager, 3, Ce_Civ_Villager)", output);
		Assert.Equal(10, output.Count(line => line.StartsWith("ReplaceProtoUnit")));

		// A computer co-op player adds player 2's five Eg_ units, Indian here, for fifteen.
		output = Run(Players(coopHuman: false));
		Assert.Contains("ReplaceProtoUnit(Eg_Bldg_House, 2, In_Bldg_House)", output);
		Assert.Equal(15, output.Count(line => line.StartsWith("ReplaceProtoUnit")));

		// Without a co-op player only the main player's and player 2's units are replaced.
		RMScript script = new RMScript();
		script.AddPlayer("Greek", true, 0, 27);
		script.AddPlayer("Persian", false, 1, 30);
		output = Run(script);
		Assert.Contains("ReplaceProtoUnit(Eg_Bldg_Barracks, 2, Pe_Bldg_Barracks)", output);
		Assert.Equal(10, output.Count(line => line.StartsWith("ReplaceProtoUnit")));
	}

	[Fact]
	public void MapSettingsNameTheCoopPlayerOnlyWhenHuman()
	{
		RMScript script = Players();
		script.region = "Minoan Crete";
		// IsREPEAT=true shows in the log, and a human co-op player adds CoopPlayerID. The second
		// run leaves region at its default and has no CoopPlayerID.
		Assert.Contains("Info: MAP SETTINGS: bIsREPEAT:[True], bIsELITE:[False], bIsLEGENDARY:[False], region:[Minoan Crete], MainPlayerID:[1], CoopPlayerID:[3]", Run(script, "IsREPEAT=true"));
		Assert.Contains("Info: MAP SETTINGS: bIsREPEAT:[False], bIsELITE:[False], bIsLEGENDARY:[False], region:[], MainPlayerID:[1]", Run(Players(coopHuman: false)));
	}

	[Fact]
	public void LightingIsTheVariableOrOnARepeatARandomSet()
	{
		Assert.Contains("SetLightingSet(Dusk)", Run(Players(), "lighting=Dusk"));
		Assert.DoesNotContain(Run(Players()), line => line.StartsWith("SetLightingSet"));

		// FixedRandom(1) pins the repeat's random pick, so the chosen set is known.
		RMScript script = Players();
		script.region = "minoan crete";
		script.Random = new FixedRandom(1);
		Assert.Contains("SetLightingSet(MinoanMorning)", Run(script, "IsREPEAT=true"));
	}

	[Fact]
	public void DayNightCycleStartsInTheMorningOnAFirstRun()
	{
		// Even with lighting=Dusk, a first run with the cycle starts at time of day 1. Morning is
		// the only set applied directly, and the first chain trigger fades to Noon over 120.
		List<string> output = Run(Players(), "UseDayNigthCycle=true", "lighting=Dusk");
		Assert.Contains("Info: SetDayNigthCycle: StartingTod:[1]", output);
		Assert.Equal(new[] { "SetLightingSet(Morning)" }, output.Where(line => line.StartsWith("SetLightingSet")));
		Assert.Contains("  Effect: Set Lighting SetName=Noon FadeTime=120", output);
	}

	[Fact]
	public void DayNightChainWrapsFromTheLastTimeOfDayToTheFirst()
	{
		RMScript script = Players();
		// FixedRandom(4) starts the cycle at time of day 4, Evening.
		script.Random = new FixedRandom(4);
		List<string> output = Run(script, "UseDayNigthCycle=true", "IsREPEAT=true");
		Assert.Contains("SetLightingSet(Evening)", output);

		// Only the day-night chain has Set Lighting effects, so this picks its four triggers out
		// of all UtilsCT_ ones.
		List<List<string>> chain = Triggers(output, "UtilsCT_").FindAll(trigger => trigger.Exists(line => line.Contains("Set Lighting")));
		int first = TriggerID(chain[0]);
		Assert.Equal(new[] { first, first + 1, first + 2, first + 3 }, chain.Select(TriggerID));
		Assert.Equal(new[] { true, false, false, false }, chain.Select(trigger => trigger[0].Contains("Active=True")));
		// Starting at Evening, the first trigger waits the night length, 350, and fades to
		// Morning, while the other three wait 230. The last, fading to Evening, fires the first
		// again.
		Assert.Equal(new[]
		{
			"  Condition: Timer Seconds=350|  Effect: Set Lighting SetName=Morning FadeTime=120|  Effect: Fire Event EventID=" + (first + 1),
			"  Condition: Timer Seconds=230|  Effect: Set Lighting SetName=Noon FadeTime=120|  Effect: Fire Event EventID=" + (first + 2),
			"  Condition: Timer Seconds=230|  Effect: Set Lighting SetName=Afternoon FadeTime=120|  Effect: Fire Event EventID=" + (first + 3),
			"  Condition: Timer Seconds=230|  Effect: Set Lighting SetName=Evening FadeTime=120|  Effect: Fire Event EventID=" + first
		}, chain.Select(trigger => string.Join("|", trigger.Skip(1))));
	}

	[Fact]
	public void EnemyTeamsComputerPlayersGetTheDifficultyTriggers()
	{
		// EnemyTeamID=2 is 1-based, so it names team index 1: player 2 (computer) and player 3
		// (human). Player 5 is on team index 2.
		RMScript script = new RMScript();
		script.AddPlayer("Greek", true, 0, 27);
		script.AddPlayer("Indian", false, 1, 30);
		script.AddPlayer("Egyptian", true, 1, 22);
		script.AddPlayer("Persian", false, 0, 20);
		script.AddPlayer("Norse", false, 2, 20);
		List<string> output = Run(script, "EnemyTeamID=2");

		// Only player 2 gets market triggers: three resources give six ordered sell and buy pairs,
		// and human player 3 gets none.
		Assert.Equal(6, Triggers(output, "UtilsEC_p2_").Count);
		Assert.Equal(6, Triggers(output, "UtilsEC_").Count);
		Assert.Equal(new[] { "Info: SetEnemyDPSHandlers: player:[2] team: [1]" }, output.Where(line => line.StartsWith("Info: SetEnemyDPSHandlers")));
		Assert.Contains("  Effect: Modify ProtoUnit PlayerID=2 ProtoUnit=In_Mil_Infantry Field=1 Delta=-0.3 Relativity=Percent", output);
		// Both human players get a population check, player 1 at 40 and player 3 at 70, yet only
		// player 2's units are modified.
		Assert.Contains("  Condition: Player Population PlayerID=1 Op=>= Count=40", output);
		Assert.Contains("  Condition: Player Population PlayerID=3 Op=>= Count=70", output);
		Assert.DoesNotContain(output, line => line.Contains("Modify ProtoUnit PlayerID=3") || line.Contains("Modify ProtoUnit PlayerID=4") || line.Contains("Modify ProtoUnit PlayerID=5"));
	}

	[Fact]
	public void PopulationToggleTakesTheBoostBackBelowItsCount()
	{
		// The first two UtilsCT_ triggers that test player 1's population are the toggle pair.
		List<List<string>> toggle = Triggers(Run(Players()), "UtilsCT_").FindAll(trigger => trigger.Exists(line => line.Contains("Player Population PlayerID=1"))).GetRange(0, 2);
		int first = TriggerID(toggle[0]);
		// The pair has consecutive ids, which the Fire Event effects rely on: the active one fires
		// its partner, and the inactive one fires back.
		Assert.Equal(first + 1, TriggerID(toggle[1]));
		Assert.Contains("Active=True", toggle[0][0]);
		Assert.Contains("Active=False", toggle[1][0]);
		Assert.Equal("  Condition: Player Population PlayerID=1 Op=>= Count=40", toggle[0][1]);
		Assert.Equal("  Condition: Player Population PlayerID=1 Op=< Count=40", toggle[1][1]);
		// Field=4 is HandAttackDivine, the enum's fifth value. The 0.1 boost is taken back by -0.1
		// once the population falls below the count.
		Assert.Contains("  Effect: Modify ProtoUnit PlayerID=2 ProtoUnit=In_Mil_Cavalry Field=4 Delta=0.1 Relativity=Percent", toggle[0]);
		Assert.Contains("  Effect: Modify ProtoUnit PlayerID=2 ProtoUnit=In_Mil_Cavalry Field=4 Delta=-0.1 Relativity=Percent", toggle[1]);
		Assert.Equal("  Effect: Fire Event EventID=" + (first + 1), toggle[0][^1]);
		Assert.Equal("  Effect: Fire Event EventID=" + first, toggle[1][^1]);
	}

	[Theory]
	[InlineData("")]
	[InlineData("two")]
	public void InvalidEnemyTeamIDFallsBackToTeamID1(string enemyTeamID)
	{
		// An empty or non-numeric EnemyTeamID is logged, and player 2 still gets its six market
		// triggers.
		List<string> output = Run(Players(), "EnemyTeamID=" + enemyTeamID);
		Assert.Contains("Info: There wasn't a vaild EnemyTeamID", output);
		Assert.Equal(6, Triggers(output, "UtilsEC_p2_").Count);
	}

	[Theory]
	[InlineData("", 350)]
	[InlineData("IsREPEAT=true", 500)]
	[InlineData("IsLEGENDARY=true", 800)]
	public void MarketManagerBonusGrowsWithTheRun(string variables, int bonus)
	{
		// Player 2's food-to-wood trigger sells 1000 food above 1500 when wood is below 1000. Only
		// the wood grant changes: 350 on a first run, 500 on a repeat and 800 on legendary.
		List<string> trigger = Triggers(Run(Players(), Split(variables)), "UtilsEC_p2_FoodToWood")[0];
		Assert.Contains("Loop=True", trigger[0]);
		Assert.Equal(new[]
		{
			"  Condition: Timer Seconds=20",
			"  Condition: Player Resource PlayerID=2 ResName=Food Op=>= Amount=1500",
			"  Condition: Player Resource PlayerID=2 ResName=Wood Op=< Amount=1000",
			"  Effect: Grant Resources PlayerID=2 ResName=Food Amount=-1000",
			"  Effect: Grant Resources PlayerID=2 ResName=Wood Amount=" + bonus
		}, trigger.Skip(1));
	}

	[Theory]
	[InlineData("", "-0.3")]
	[InlineData("IsREPEAT=true", "-0.2")]
	[InlineData("IsREPEAT=true bIsELITE=true", "-0.5")]
	[InlineData("IsREPEAT=true bIsELITE=true IsLEGENDARY=true", "-0.2")]
	public void EnemyDamageCutDependsOnTheRun(string variables, string cut)
	{
		List<string> output = Run(Players(), Split(variables));
		// First takes the earliest Field=1 change of infantry, ahead of any population toggle's
		// changes. The trailing space keeps -0.2 from matching a longer value such as -0.25.
		Assert.StartsWith("  Effect: Modify ProtoUnit PlayerID=2 ProtoUnit=In_Mil_Infantry Field=1 Delta=" + cut + " ", output.First(line => line.Contains("ProtoUnit=In_Mil_Infantry Field=1")));
	}

	/// <summary>
	/// Splitting "  Effect: Set Tech Status PlayerID=2 TechID=53 Status=2" on spaces gives two
	/// empty words first, so word 7 is TechID=53.
	/// </summary>
	static IEnumerable<string> TechIDs(List<string> trigger) => trigger.Skip(1).Select(line => line.Split(' ')[7]);

	[Fact]
	public void RepeatBoostsSetTheWallAndTowerTechs()
	{
		// A repeat alone makes no wall and tower trigger.
		List<string> output = Run(Players(), "IsREPEAT=true");
		Assert.Empty(Triggers(output, "p2setWallsAndTowers"));

		// With SetWallsAndTowersToAgeS on elite, the AgeS trigger is made instead of the Age4 one.
		// It sets towers of ages 1 to 3, then walls 1 to 3, then 302.
		output = Run(Players(), "IsREPEAT=true", "SetWallsAndTowersToAgeS=true", "bIsELITE=true");
		Assert.Empty(Triggers(output, "p2setWallsAndTowersToAge4"));
		Assert.Equal(new[] { "TechID=53", "TechID=54", "TechID=268", "TechID=57", "TechID=58", "TechID=59", "TechID=302" }, TechIDs(Triggers(output, "p2setWallsAndTowersToAgeS")[0]));

		// A Babylonian enemy, civ 5, uses m_TechData_WallsCiv5 and alternates wall and tower per
		// age. Age 4 is 302 in both tables, so 302 appears twice.
		output = Run(Players(enemyCiv: "Babylonian"), "IsREPEAT=true", "bIsELITE=true");
		Assert.Equal(new[] { "TechID=1502", "TechID=53", "TechID=1503", "TechID=54", "TechID=1504", "TechID=268", "TechID=302", "TechID=302" }, TechIDs(Triggers(output, "p2setWallsAndTowersToAge4")[0]));
	}

	[Theory]
	[InlineData("IsREPEAT=true", 480, 900, 1200, 1800)]
	[InlineData("IsREPEAT=true IsLEGENDARY=true", 240, 450, 600, 900)]
	public void EnemyTechsUpgradeOnTime(string variables, int level1, int level2, int level3, int level4)
	{
		// The enemy is Indian, row 7: start tech 2364, then champion age techs 2365, 2467 and
		// 2468. Legendary halves each delay.
		List<List<string>> upgrades = Triggers(Run(Players(), Split(variables)), "UtilsCH_");
		Assert.Equal(new[]
		{
			"  Condition: Timer Seconds=" + level1 + "|  Effect: Set Tech Status PlayerID=2 TechID=2364 Status=2",
			"  Condition: Timer Seconds=" + level2 + "|  Effect: Set Tech Status PlayerID=2 TechID=2365 Status=2",
			"  Condition: Timer Seconds=" + level3 + "|  Effect: Set Tech Status PlayerID=2 TechID=2467 Status=2",
			"  Condition: Timer Seconds=" + level4 + "|  Effect: Set Tech Status PlayerID=2 TechID=2468 Status=2"
		}, upgrades.Select(trigger => string.Join("|", trigger.Skip(1))));
	}

	[Fact]
	public void GuardiansGetTheirStatsByDifficultyAndTier()
	{
		string hippikon = "  Effect: Modify ProtoUnit PlayerID=0 ProtoUnit=Nugget_Npc_Hippikon Field=0 Delta=2500 Relativity=Assign";
		string raiderChief = "  Effect: Modify ProtoUnit PlayerID=0 ProtoUnit=Nugget_Npc_RaiderChief Field=0 Delta=1200 Relativity=Assign";
		List<string> output = Run(Players());
		// Level 27 is tier 1, which gives the raider chief 180 hitpoints on a normal run. On
		// legendary the hippikon loses its 2500, and the raider chief gets 1200.
		Assert.Contains("  Effect: Quest Var Set QVName=GT_PlayerTier Value=1", output);
		Assert.Contains("  Effect: Modify ProtoUnit PlayerID=0 ProtoUnit=Nugget_Npc_RaiderChief Field=0 Delta=180 Relativity=Assign", output);
		Assert.Contains(hippikon, output);
		Assert.DoesNotContain(raiderChief, output);

		output = Run(Players(), "IsLEGENDARY=true");
		Assert.Contains(raiderChief, output);
		Assert.DoesNotContain(hippikon, output);
	}

	[Theory]
	[InlineData(5, 0, 150)]
	[InlineData(60, 4, 700)]
	public void GuardianTierIsHeldBetweenTheStartingAndTheMaxLevel(int mainLevel, int tier, int hitpoints)
	{
		// Level 5 clamps up to 20, which is tier 0 and 150 hitpoints. Level 60 clamps down to 40,
		// which is tier (40 - 20) / 5 = 4 and 700 hitpoints.
		List<string> output = Run(Players(mainLevel: mainLevel));
		Assert.Contains("  Effect: Quest Var Set QVName=GT_PlayerTier Value=" + tier, output);
		Assert.Contains("  Effect: Modify ProtoUnit PlayerID=0 ProtoUnit=Nugget_Npc_BadariSlinger Field=0 Delta=" + hitpoints + " Relativity=Assign", output);
	}

	[Fact]
	public void StartTechsOfTheMainCoopAndAllyCivs()
	{
		// Celtic 1777, Roman 1917 and Norse 1744 all sit in the one immediate SetPlayerAge
		// trigger, in main, co-op, ally order.
		List<string> trigger = Triggers(Run(Players(mainCiv: "Celtic", coopCiv: "Roman", allyCiv: "Norse")), "SetPlayerAge")[0];
		Assert.Contains("RunImmediately=True", trigger[0]);
		Assert.Equal(new[]
		{
			"  Effect: Set Tech Status PlayerID=1 TechID=1777 Status=2",
			"  Effect: Set Tech Status PlayerID=3 TechID=1917 Status=2",
			"  Effect: Set Tech Status PlayerID=4 TechID=1744 Status=2"
		}, trigger.Skip(1));
	}

	[Theory]
	[InlineData("", "NerfFortress", 10450, 1)]
	[InlineData("bIsELITE=true", "NerfEliteBuildings", 16450, 6)]
	[InlineData("bIsELITE=true IsLEGENDARY=true", "NerfLegendaryBuildings", 22450, 7)]
	public void BuildingNerfDependsOnTheRun(string variables, string name, int fortressHitpoints, int effects)
	{
		// The prefix Nerf matches all three trigger names, and Single checks that only one is
		// made. Lines after the header and the three-second timer are the effects: one on a normal
		// run, six on elite, and seven on legendary even with elite also set.
		List<List<string>> nerfs = Triggers(Run(Players(), Split(variables)), "Nerf");
		Assert.Single(nerfs);
		Assert.Contains(name + " ", nerfs[0][0]);
		Assert.Equal("  Condition: Timer Seconds=3", nerfs[0][1]);
		Assert.Contains("  Effect: Modify ProtoUnit PlayerID=2 ProtoUnit=In_Bldg_Fortress Field=0 Delta=" + fortressHitpoints + " Relativity=Assign", nerfs[0]);
		Assert.Equal(effects, nerfs[0].Count - 2);
	}

	[Fact]
	public void TriggerEffectsWriteTheirParameters()
	{
		// Main is not run, so the effects follow the one trigger made here, and Skip(1) drops its
		// header. The expected lines show the defaults of the omitted arguments, Relativity
		// Absolute and Heading 0.
		RMScript script = new RMScript();
		script.CreateTrigger("effects");
		script.TriggerEffect_PlayerDestroyAllUnits(2);
		script.TriggerEffect_ModifyProtounit(1, "Gr_Bldg_House", ModifyProtoUnitFields.Hitpoints, 500f);
		script.TriggerEffect_ArmyDeploy(1, 7, "Gr_Civ_Villager", "10,20", 3, "true");
		Assert.Equal(new[]
		{
			"  Effect: Player Destroy All Units Player=2",
			"  Effect: Modify ProtoUnit PlayerID=1 ProtoUnit=Gr_Bldg_House Field=0 Delta=500 Relativity=Absolute",
			"  Effect: Army Deploy SrcArmy=1,7 ProtoName=Gr_Civ_Villager Location=10,20 Count=3 Heading=0 Clear=true"
		}, script.Output.Skip(1));
	}
}
