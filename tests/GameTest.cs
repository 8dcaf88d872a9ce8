/*
 * A shared base for the xUnit game tests. The constructor resets static engine and game state and
 * a temporary data folder, then creates Main. The helpers advance the player loop in 60 Hz frames
 * and read live scene objects or the PlayerPrefs.txt save file. Because that state is static and
 * shared, the assembly attribute turns off parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts;
using Unity.Notifications;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>Each test starts the game as the host does: a new scene, no save, and Main created.</summary>
	public abstract class GameTest
	{
		/// <summary>
		/// One player-loop step of 1/60 second, used by Press, Run and the tests' timing
		/// arithmetic.
		/// </summary>
		protected const float Frame = 1f / 60f;
		protected static readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests");

		protected GameTest()
		{
			// Clearing the loop first drops the behaviours of the previous test before a new Main
			// registers.
			PlayerLoop.Clear();
			if (Directory.Exists(DataPath))
			{
				// The folder is deleted so that Saved and the file-count asserts see only this
				// test's writes.
				Directory.Delete(DataPath, true);
			}
			Application.persistentDataPath = DataPath;
			Application.platform = RuntimePlatform.Android;
			PlayerPrefs.DeleteAll();
			// The fixed seed 7 makes random spawn choices, such as walking patterns, the same on
			// every run.
			Random.InitState(7);
			AudioSource.Played.Clear();
			Analytics.Events.Clear();
			LocalNotificationCenter.Scheduled.Clear();
			Array.Clear(UltimateSpells.Cooldowns, 0, UltimateSpells.Cooldowns.Length);
			LevelGeneration.LevelFeatureBonusHealth = 1f;
			Player.GameGold = 0;
			Tutorial.ObjectiveProgress = 0;
			Main.CurrentTutorialStep = Tutorial.TutorialSteps.FireballShow;
			Main.CurrentLevel = 6;
			Main.CurrentWaveNumber = 2;
			Main.CurrentMaximumWaves = 3;
			Main.GameState = Main.State.Gameplay;
			Main.GuiUpgrades = null;
			// Main is created last, so it starts from every value reset above.
			new GameObject("Main").AddComponent<Main>();
		}

		protected static void Press(KeyCode key)
		{
			// The key is pressed, then one frame runs so that the press is seen during that
			// frame's update.
			Input.PressKey(key);
			PlayerLoop.RunFrame(Frame);
		}

		protected static void Run(float seconds)
		{
			// Stopping half a frame early keeps float drift from adding a frame. Run(2 * Frame)
			// runs 2 frames even if the summed time lands just under 2 * Frame.
			for (var time = 0f; time < seconds - Frame / 2; time += Frame)
			{
				PlayerLoop.RunFrame(Frame);
			}
		}

		/// <summary>A monster built by the game inside the view; mortal unless said otherwise.</summary>
		protected static Monster Spawn(Monster.TypeOfMonster type, float x = 0f, float y = 2f, bool mortal = true)
		{
			var monster = LevelGeneration.SpawnMonsterImmediately(type, new Vector2(x, y)).GetComponent<Monster>();
			if (mortal)
			{
				monster.MakeMortal();
			}
			return monster;
		}

		protected static T[] Live<T>() where T : Component
		{
			return UnityEngine.Object.FindObjectsOfType<T>();
		}

		protected static string[] Texts(TextEffect.TypeOfEffect type)
		{
			return Live<TextEffect>().Where(e => e.Type == type).Select(e => e.GetComponent<tk2dTextMesh>().text).ToArray();
		}

		/// <summary>The value the save file on disk holds for the key.</summary>
		protected static string Saved(string key)
		{
			// Each line holds a key, a tab and a value. First throws if the key was never written.
			return File.ReadAllLines(Path.Combine(DataPath, "PlayerPrefs.txt"))
				.Select(l => l.Split('\t')).First(p => p[0] == key)[1];
		}
	}
}
