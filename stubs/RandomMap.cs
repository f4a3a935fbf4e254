// Stand-in for the game's random-map host, which can't be had here. It holds the players and map
// variables that the game fills in, and writes down each call that a script makes, one line of
// Output a call, instead of building a map.
using System;
using System.Collections.Generic;
using System.Globalization;

public abstract class RandomMap
{
	record Player(string Civ, bool Human, int Team, int Level);

	// Player 0 is nature; it answers as a player that was not added does.
	readonly List<Player> m_Players = new List<Player> { new Player("", false, -1, 0) };
	int m_TriggerCount;

	public Dictionary<string, string> Variables = new Dictionary<string, string>();
	public Random Random = new Random();
	public List<string> Output = new List<string>();
	public string region = "";

	public int cNumberPlayers => m_Players.Count;

	public abstract void Main();

	// The team is 0-based, as GetPlayerTeam gives it.
	public void AddPlayer(string civ, bool human, int team, int level)
	{
		m_Players.Add(new Player(civ, human, team, level));
	}

	Player GetPlayer(int playerID)
	{
		return playerID > 0 && playerID < m_Players.Count ? m_Players[playerID] : m_Players[0];
	}

	public string GetPlayerCiv(int playerID) => GetPlayer(playerID).Civ;

	public bool IsPlayerHuman(int playerID) => GetPlayer(playerID).Human;

	public int GetPlayerTeam(int playerID) => GetPlayer(playerID).Team;

	public int GetPlayerLevel(int playerID) => GetPlayer(playerID).Level;

	public bool VariableGet(string name, bool resolve)
	{
		return Variables.TryGetValue(name, out string value) ? bool.Parse(value) : resolve;
	}

	public string VariableGet(string name, string resolve)
	{
		return Variables.TryGetValue(name, out string value) ? value : resolve;
	}

	public int RandInt(int min, int max)
	{
		return Random.Next(min, max + 1);
	}

	static string Text(object value) => Convert.ToString(value, CultureInfo.InvariantCulture);

	void Write(string call, params object[] args)
	{
		Output.Add(call + "(" + string.Join(", ", Array.ConvertAll(args, Text)) + ")");
	}

	public void Info(string text)
	{
		Output.Add("Info: " + text);
	}

	public void SetStatusText(string text, float progress)
	{
		Output.Add("Status: " + text + " (" + Text(progress) + ")");
	}

	public void SetLightingSet(string setName) => Write("SetLightingSet", setName);

	public TerrainData GetTerrain(string name)
	{
		Write("GetTerrain", name);
		return new TerrainData(name);
	}

	public void InitializeFromScenario(string scenarioFile) => Write("InitializeFromScenario", scenarioFile);

	public void SetSkipBeautify(bool skipBeautify) => Write("SetSkipBeautify", skipBeautify);

	public void PlaceExternalObjects(Class targetClass) => Write("PlaceExternalObjects", targetClass.Name);

	public void ReplaceProtoUnit(string strUnit, int playerID, string strNewUnit) => Write("ReplaceProtoUnit", strUnit, playerID, strNewUnit);

	public int CreateTrigger(string name, bool active = true, bool runImmediately = false, bool loop = false, int priority = 4, bool orConditions = false, bool hidden = false)
	{
		Output.Add("Trigger " + m_TriggerCount + ": " + name + " Active=" + active + " RunImmediately=" + runImmediately
			+ " Loop=" + loop + " Priority=" + priority + " OrConditions=" + orConditions + " Hidden=" + hidden);
		return m_TriggerCount++;
	}

	public void AddTriggerCondition(string name) => Output.Add("  Condition: " + name);

	public void AddTriggerEffect(string name) => Output.Add("  Effect: " + name);

	// A parameter goes on the line of the condition or effect that was added last.
	void AddParam(string name, object value)
	{
		Output[Output.Count - 1] += " " + name + "=" + Text(value);
	}

	public void SetTriggerConditionParam(string name, string value) => AddParam(name, value);

	public void SetTriggerConditionParamInt(string name, int value) => AddParam(name, value);

	public void SetTriggerConditionParamFloat(string name, float value) => AddParam(name, value);

	public void SetTriggerEffectParam(string name, string value) => AddParam(name, value);

	public void SetTriggerEffectParamInt(string name, int value) => AddParam(name, value);

	public void SetTriggerEffectParamFloat(string name, float value) => AddParam(name, value);

	public void SetTriggerEffectParamArmy(string name, int playerID, int armyID) => AddParam(name, playerID + "," + armyID);

	public void SetTriggerEffectParamUnit(string name, int unitID) => AddParam(name, unitID);
}

public class Class
{
	public readonly string Name;

	public Class(string name)
	{
		Name = name;
	}
}

public class ClassDistanceConstraint
{
	public readonly string Name;
	public readonly Class ConstrainedClass;
	public readonly float Distance;

	public ClassDistanceConstraint(string name, Class constrainedClass, float distance)
	{
		Name = name;
		ConstrainedClass = constrainedClass;
		Distance = distance;
	}
}

public class TerrainData
{
	public readonly string Name;

	public TerrainData(string name)
	{
		Name = name;
	}
}

public class RunOnce
{
	public readonly string Name;

	public RunOnce(string name)
	{
		Name = name;
	}
}

public class AnimalCollective
{
}

public enum TerrainPickerRegionType
{
}
