// The start: it does the game's part. Each argument name=value is a map variable, except
// region=... and playerN=Civ,human|computer,team,level (team 1-based, as in EnemyTeamID).
using System;
using System.Collections.Generic;

RMScript script = new RMScript();
SortedDictionary<int, string[]> players = new SortedDictionary<int, string[]>();
foreach (string arg in args)
{
	string[] pair = arg.Split('=', 2);
	if (pair[0] == "region")
	{
		script.region = pair[1];
	}
	else if (pair[0].StartsWith("player"))
	{
		players[int.Parse(pair[0].Substring("player".Length))] = pair[1].Split(',');
	}
	else
	{
		script.Variables[pair[0]] = pair[1];
	}
}
foreach (string[] player in players.Values)
{
	script.AddPlayer(player[0], player[1] == "human", int.Parse(player[2]) - 1, int.Parse(player[3]));
}
script.Main();
foreach (string line in script.Output)
{
	Console.WriteLine(line);
}
