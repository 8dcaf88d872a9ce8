// The host's part: it plays the engine. It creates the game's Main object, then reads commands from
// standard input, one a line, presses keys and runs frames of 1/60 s, and prints what happened.
using System;
using System.Globalization;
using Assets.Scripts;
using UnityEngine;

// Builds Main, whose Awake resets the game lists and loads the save. It then runs each input line
// as one command, named by its first word. Only a key press or "run" advances time. "level",
// "spawn" and "cast" change the game state directly, and any other first word is looked up as a
// public method of DebugSettings. After every known command it prints a report; an unknown command
// prints a message and no report.
const float frameTime = 1f / 60f;
var culture = CultureInfo.InvariantCulture;
new GameObject("Main").AddComponent<Main>();

string line;
while ((line = Console.ReadLine()) != null)
{
	var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	KeyCode key;
	if (words.Length == 0)
	{
		continue;
	}
	// Only a one-character word can be a key, so "g" is upper-cased to "G" and parsed as
	// KeyCode.G, and Main's Update sees it on the single frame that follows.
	if (words[0].Length == 1 && Enum.TryParse(words[0].ToUpperInvariant(), out key))
	{
		Input.PressKey(key);
		PlayerLoop.RunFrame(frameTime);
	}
	else if (words[0] == "level")
	{
		// The level is set up without running a frame, as wave 2 of at most 3; a missing or
		// non-numeric level number throws here.
		Main.CurrentLevel = int.Parse(words[1]);
		Main.CurrentWaveNumber = 2;
		Main.CurrentMaximumWaves = 3;
		Main.GameState = Main.State.Gameplay;
	}
	else if (words[0] == "spawn")
	{
		LevelGeneration.SpawnMonsterImmediately(Enum.Parse<Monster.TypeOfMonster>(words[1]),
			new Vector2(float.Parse(words[2], culture), float.Parse(words[3], culture)));
	}
	else if (words[0] == "cast")
	{
		Player.CastSpell(Enum.Parse<Spell.TypesOfSpell>(words[1]),
			new Vector2(float.Parse(words[2], culture), float.Parse(words[3], culture)));
	}
	else if (words[0] == "run")
	{
		// Seconds become whole frames, rounded: "run 0.5" gives 0.5 / (1/60) = 30 frames, and a
		// count of 0 or less runs none.
		for (int frames = (int)Math.Round(float.Parse(words[1], culture) / frameTime); frames > 0; frames--)
		{
			PlayerLoop.RunFrame(frameTime);
		}
	}
	else if (typeof(DebugSettings).GetMethod(words[0]) != null)
	{
		// Invoke with null target and no arguments, so only static methods without parameters can
		// be called this way.
		typeof(DebugSettings).GetMethod(words[0]).Invoke(null, null);
	}
	else
	{
		Console.WriteLine("Unknown command: " + line);
		// Unknown commands skip the report below.
		continue;
	}

	Console.WriteLine("> " + line + ": gold " + Save.Gold + ", level gold " + Player.GameGold);
	foreach (var monster in Main.Monsters)
	{
		var values = monster.GetComponent<Monster>();
		// The format "0.##" prints at most two decimals, so 7.5 shows as "7.5" and 10 as "10".
		Console.WriteLine(string.Format(culture, "  {0} {1} {2:0.##}/{3:0.##}", monster.name,
			(Vector2)monster.transform.position, values.Health, values.MaxHealth));
	}
	foreach (var spell in Main.Spells)
	{
		Console.WriteLine(string.Format(culture, "  {0} {1} damage {2:0.##}", spell.name,
			(Vector2)spell.transform.position, spell.GetComponent<Spell>().Damage));
	}
	// The texts on the screen, shadows left out.
	foreach (var text in UnityEngine.Object.FindObjectsOfType<tk2dTextMesh>())
	{
		// Only root text meshes are printed, and line breaks are shown as " | " so each text stays
		// on one report line.
		if (text.transform.parent == null)
		{
			Console.WriteLine("  text: " + text.text.Replace("\n", " | "));
		}
	}
}
