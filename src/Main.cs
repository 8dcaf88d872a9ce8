/*
 * Holds the game's shared state: monster, spell and trash lists, level and wave numbers, objective
 * kill counts, combo, stars and open screens. Awake clears the lists and counters, loads the save
 * and refreshes the map, then builds the fort with its wall. Each Update takes screenshots while
 * on and runs debug key actions. It makes monsters in view mortal, ends a combo whose timer runs
 * out and destroys trashed objects. Static helpers change gold, open walls, reset progress and
 * rewrite labels only on screens that are open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Assets.Scripts
{
	public class Main : MonoBehaviour
	{
		public const int MonsterIgnoreCollisionsLayer = 8;
		public const int MonsterDamagedLayer = 9;
		public const int SpellsLayer = 10;
		/// <summary>
		/// 24 * 60 * 60 * 1000 = 86,400,000, computed in long.
		/// </summary>
		public const long MillisecondsInOneDay = 24L * 60 * 60 * 1000;

		/// <summary>
		/// The combo text appears only from three kills on.
		/// </summary>
		private const int ComboMinimumKills = 3;
		private static readonly Vector3 ComboTextPosition = new Vector3(0f, 1f, 0f);
		private static readonly Vector2 ComboTextSpeed = new Vector2(0f, 0.5f);
		private static readonly Vector3 WallPosition = new Vector3(0f, -4f, 0f);

		public static readonly List<GameObject> Monsters = new List<GameObject>();
		public static readonly List<GameObject> Spells = new List<GameObject>();
		/// <summary>
		/// Objects waiting to be destroyed at the end of the next Update.
		/// </summary>
		private static readonly List<GameObject> Trash = new List<GameObject>();

		public static int CurrentLevel;
		public static int CurrentWaveNumber;
		public static int CurrentMaximumWaves;
		public static State GameState = State.MainMenu;
		public static Tutorial.TutorialSteps CurrentTutorialStep;

		public static int ObjectiveFireballMonstersKilled;
		public static int ObjectivePyroblastMonstersKilled;
		public static int ObjectiveWindflawMonstersKilled;
		public static int ObjectiveAcidcloudMonstersKilled;
		public static int ObjectiveThunderstormMonstersKilled;
		public static int ObjectiveFrozenMonstersKilled;
		/// <summary>
		/// One flag per objective, so each one reports CompletedNow only once per level.
		/// </summary>
		private static bool[] _objectivesCompleted;

		public static int CurrentCombo;
		public static float ComboTimeLeft;
		public static bool SpellbookDroppedOnLevel;
		public static int ProgressStars;

		public static GameObject PlayerFort;
		// The screens are null while closed.
		public static GameObject GuiMainMenu;
		public static GameObject GuiUpgradeWindow;
		public static GameObject GuiUpgrades;
		public static Upgrades.UpgradeType CurrentUpgrade;

		/// <summary>
		/// Every key is checked each frame, so several pressed in one frame all run.
		/// </summary>
		private static readonly Dictionary<KeyCode, Action> DebugKeys = new Dictionary<KeyCode, Action>
		{
			{ KeyCode.H, DebugSettings.DebugCheatShowHelp },
			{ KeyCode.G, DebugSettings.DebugCheatAddGold },
			{ KeyCode.D, DebugSettings.DebugCheatDecreaseGold },
			{ KeyCode.F, DebugSettings.DebugCheatFullUpgrades },
			{ KeyCode.U, DebugSettings.DebugCheatResetUpgrades },
			{ KeyCode.W, DebugSettings.DebugCheatUnlockLevels },
			{ KeyCode.L, DebugSettings.DebugCheatUnlockLevelsLarge },
			{ KeyCode.R, DebugSettings.DebugCheatResetProgress },
			{ KeyCode.C, DebugSettings.DebugCheatShowConsole },
			{ KeyCode.A, DebugSettings.DebugCheatShowAd },
			{ KeyCode.P, () => ScreenCapture.CaptureScreenshot(ScreenshotPath("Screenshot_" + GetCurrentUnixTimeMilliseconds())) },
			{ KeyCode.V, () => DebugSettings.ContinuousScreenshoting = !DebugSettings.ContinuousScreenshoting }
		};

		private void Awake()
		{
			// The scene starts empty, with no objective, combo or trash left from before.
			Monsters.Clear();
			Spells.Clear();
			Trash.Clear();
			ObjectiveFireballMonstersKilled = ObjectivePyroblastMonstersKilled = ObjectiveWindflawMonstersKilled = 0;
			ObjectiveAcidcloudMonstersKilled = ObjectiveThunderstormMonstersKilled = ObjectiveFrozenMonstersKilled = 0;
			// Sized by the six Balance.Objective values and indexed by their numbers.
			_objectivesCompleted = new bool[CountEnum<Balance.Objective>()];
			CurrentCombo = 0;
			ComboTimeLeft = 0f;

			Save.ReadFromDisk();
			// Runs after the save is read, since the scroll bounds and stars come from it.
			RefreshMap();

			PlayerFort = new GameObject("Fort");
			var wall = new GameObject("Wall");
			wall.transform.parent = PlayerFort.transform;
			wall.transform.position = WallPosition;
		}

		private void Update()
		{
			// A frame captured while V is on; the key pressed this frame starts it from the next one.
			if (DebugSettings.ContinuousScreenshoting)
			{
				// The frame counter is advanced after each use, so each file gets its own number.
				ScreenCapture.CaptureScreenshot(ScreenshotPath("Frame_" + DebugSettings.ContinuousScreenshotingFrameNumber++));
			}
			foreach (var debugKey in DebugKeys)
			{
				if (Input.GetKeyDown(debugKey.Key))
				{
					debugKey.Value();
				}
			}

			// A monster becomes mortal once it has come inside the view.
			foreach (var monster in Monsters)
			{
				var screenPosition = Camera.main.WorldToScreenPoint(monster.transform.position);
				// Only monsters still on the ignore-collisions layer are checked, and the screen
				// edges count as inside.
				if (monster.layer == MonsterIgnoreCollisionsLayer
					&& screenPosition.x >= 0f && screenPosition.x <= Screen.width
					&& screenPosition.y >= 0f && screenPosition.y <= Screen.height)
				{
					monster.GetComponent<Monster>().MakeMortal();
				}
			}

			if (ComboTimeLeft > 0f)
			{
				// With 0.01 s left and a 1/60 s frame, the time falls below zero, so it is set to
				// 0 and the combo resets.
				ComboTimeLeft -= Time.deltaTime;
				if (ComboTimeLeft <= 0f)
				{
					ComboTimeLeft = 0f;
					CurrentCombo = 0;
				}
			}

			foreach (var trash in Trash)
			{
				// Destruction waits until here, after the other work of the frame.
				Destroy(trash);
			}
			Trash.Clear();
		}

		private static string ScreenshotPath(string name)
		{
			return Path.Combine(Application.persistentDataPath, name + ".png");
		}

		public static void AddToTrash(GameObject gameObject)
		{
			// Deactivated at once so it stops acting and showing before its destruction in Main's
			// Update.
			gameObject.SetActive(false);
			Trash.Add(gameObject);
		}

		public static CompleteConditionResult CheckForObjectivesCompletedOrFailed(Balance.Objective objective)
		{
			// Once completed, an objective stays completed, whatever the count does later.
			if (_objectivesCompleted[(int)objective])
			{
				return CompleteConditionResult.AlreadyCompleted;
			}
			// At slot 3, with slots 0 to 2 all levels, the level number is 3 and the fireball
			// target is 10 + 3 = 13; thirteen kills give CompletedNow.
			if (ObjectiveCount(objective) < Balance.ObjectiveTarget(Balance.ActualLevelNumber(CurrentLevel), objective))
			{
				return CompleteConditionResult.NotCompleted;
			}
			_objectivesCompleted[(int)objective] = true;
			return CompleteConditionResult.CompletedNow;
		}

		private static int ObjectiveCount(Balance.Objective objective)
		{
			switch (objective)
			{
				case Balance.Objective.Kill_with_fireball:
					return ObjectiveFireballMonstersKilled;
				case Balance.Objective.Kill_with_pyroblast:
					return ObjectivePyroblastMonstersKilled;
				case Balance.Objective.Kill_with_windflaw:
					return ObjectiveWindflawMonstersKilled;
				case Balance.Objective.Kill_with_acidcloud:
					return ObjectiveAcidcloudMonstersKilled;
				case Balance.Objective.Kill_with_thunderstorm:
					return ObjectiveThunderstormMonstersKilled;
			}
			// Any objective not listed above, which here is only Ice_crusher, reads the frozen
			// kill count.
			return ObjectiveFrozenMonstersKilled;
		}

		public static void CheckForComboPerformed()
		{
			if (CurrentCombo >= ComboMinimumKills)
			{
				TextEffect.AddTextEffect(ComboTextPosition, TextEffect.TypeOfEffect.Combo, "Combo x" + CurrentCombo,
					ComboTextSpeed, -120, -115);
			}
		}

		public static bool WebBuild()
		{
			return Application.platform == RuntimePlatform.WebGLPlayer;
		}

		public static long GetCurrentUnixTimeMilliseconds()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}

		/// <summary>
		/// The amount may be negative, and the gold is only written to disk when save is true.
		/// </summary>
		public static void ChangeGold(long amount, bool save, bool refreshResources)
		{
			Save.Gold += amount;
			if (save)
			{
				Save.WriteOnDisk(false);
			}
			if (refreshResources)
			{
				RefreshMainMenuResources();
			}
		}

		public static void RefreshUpgradeWindow(Upgrades.UpgradeType upgrade)
		{
			// UpgradeProgress is indexed by the upgrade type's number.
			SetLabel(GuiUpgradeWindow, "Progress", Save.UpgradeProgress[(int)upgrade].ToString());
			SetLabel(GuiUpgradeWindow, "Gold", Save.Gold.ToString());
		}

		public static void RefreshUpgradesTree()
		{
			for (int i = 0; i < CountEnum<Upgrades.UpgradeType>(); i++)
			{
				// Each upgrade's label on the screen is named after its type name.
				SetLabel(GuiUpgrades, ((Upgrades.UpgradeType)i).ToString(), Save.UpgradeProgress[i].ToString());
			}
			SetLabel(GuiUpgrades, "Gold", Save.Gold.ToString());
		}

		public static void RefreshMainMenuResources()
		{
			SetLabel(GuiMainMenu, "Gold", Save.Gold.ToString());
			SetLabel(GuiMainMenu, "Stars", ProgressStars.ToString());
		}

		private static void SetLabel(GameObject screen, string label, string text)
		{
			if (screen != null)
			{
				// Nothing is written while the screen is closed.
				screen.transform.FindChild(label).GetComponent<tk2dTextMesh>().text = text;
			}
		}

		public static int CountEnum<T>()
		{
			return Enum.GetValues(typeof(T)).Length;
		}

		public static int CalculateProgressStars()
		{
			var stars = 0;
			foreach (var state in Save.LevelProgress)
			{
				// A level at ThreeStars gives 4 - 1 = 3 stars; Locked and Opened give none.
				stars += Math.Max(0, state - (int)LevelMap.States.Opened);
			}
			return stars;
		}

		public static void DestroyWall(bool save)
		{
			// The wall's slot opens and the slot after it is unlocked, as one unlocked level.
			Save.LevelProgress[Save.UnlockedLevels - 1] = (int)LevelMap.States.Opened;
			Save.UnlockedLevels++;
			Save.LevelProgress.Add((int)LevelMap.States.Locked);
			Save.LastLevel = Save.UnlockedLevels - 1;
			if (save)
			{
				Save.WriteOnDisk(false);
			}
			RefreshMap();
		}

		public static void ResetProgress()
		{
			Save.NewGame();
			// The new game is written at once, so the reset survives a restart.
			Save.WriteOnDisk(false);
			RefreshMap();
		}

		private static void RefreshMap()
		{
			// Bounds come before the scroll position, which is clamped to them.
			LevelMap.RefreshScrollingMinMaxPositions();
			LevelMap.SetScrollingToLastLevel();
			ProgressStars = CalculateProgressStars();
			RefreshMainMenuResources();
		}

		public enum State
		{
			MainMenu,
			Gameplay
		}

		public enum CompleteConditionResult
		{
			NotCompleted,
			CompletedNow,
			AlreadyCompleted
		}
	}
}
