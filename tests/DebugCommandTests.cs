/*
 * Tests drive the game's debug key commands and two debug methods through the GameTest base. Each
 * press holds a key for one frame, and the test then checks the in-memory Save values and the
 * matching value that Saved reads back from PlayerPrefs.txt. Every test starts from the base
 * constructor's fresh scene and empty data folder, so gold or levels set up by one press carry
 * only into later presses of the same test. Screen, console, screenshot and notification checks
 * read live scene objects, files in DataPath and the LocalNotificationCenter schedule list.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts;
using Unity.Notifications;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class DebugCommandTests : GameTest
	{
		[Fact]
		public void HelpKeyShowsTheHelpWithTheUnlockCounts()
		{
			Press(KeyCode.H);

			// Assert.Single requires exactly one DebugHelp text effect to be live and returns its
			// text for the Contains checks.
			var help = Assert.Single(Texts(TextEffect.TypeOfEffect.DebugHelp));
			Assert.Contains("W — unlock 1 World levels", help);
			Assert.Contains("L — unlock a Lot of levels (180)", help);
		}

		[Fact]
		public void GoldKeyAddsGoldSavesItAndRefreshesAnOpenUpgradesTree()
		{
			// A Upgrades root with a Gold child and one text mesh per upgrade type name gives the
			// gold command an open tree to refresh. The base constructor sets GuiUpgrades to null,
			// so other tests have none.
			Main.GuiUpgrades = new GameObject("Upgrades");
			foreach (var label in new[] { "Gold" }.Concat(Enum.GetNames(typeof(Upgrades.UpgradeType))))
			{
				new GameObject(label).AddComponent<tk2dTextMesh>().transform.parent = Main.GuiUpgrades.transform;
			}

			Press(KeyCode.G);

			// The same amount must show up in memory, in the file on disk and on the Gold label.
			Assert.Equal(2000000, Save.Gold);
			Assert.Equal("2000000", Saved("Gold"));
			Assert.Equal("2000000", Main.GuiUpgrades.transform.FindChild("Gold").GetComponent<tk2dTextMesh>().text);
		}

		[Fact]
		public void DecreaseKeyRemovesTheSmallerHalfAndNothingFromOne()
		{
			// Worked: 7 gold loses its smaller half of 3 and keeps 4. From 1 the smaller half is
			// 0, so the gold stays 1.
			Save.Gold = 7;
			Press(KeyCode.D);
			Assert.Equal(4, Save.Gold);
			Assert.Equal("4", Saved("Gold"));

			Save.Gold = 1;
			Press(KeyCode.D);
			Assert.Equal(1, Save.Gold);
		}

		[Fact]
		public void FullUpgradesKeyMaxesEveryUpgradeWithinItsCapAndResetKeyClearsThem()
		{
			Press(KeyCode.F);

			foreach (Upgrades.UpgradeType type in Enum.GetValues(typeof(Upgrades.UpgradeType)))
			{
				Assert.True(Upgrades.MaxUpgraded(type));
			}
			// Decrease_damage stops at 10 while the on-disk list holds one comma-separated cap per
			// upgrade type. F runs first, so U has non-zero progress to clear.
			Assert.Equal(10, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Decrease_damage]);
			Assert.Equal("10,25,25,25,25,20", Saved("UpgradeProgress"));

			Press(KeyCode.U);

			Assert.All(Save.UpgradeProgress, p => Assert.Equal(0, p));
			Assert.Equal("0,0,0,0,0,0", Saved("UpgradeProgress"));
		}

		[Fact]
		public void UnlockKeyOpensTheNextLevelSavesAndRefreshesTheMap()
		{
			// Level 0 is marked three stars and saved first. The expected "1,0" list and zero
			// ProgressStars then show that W rewrites that slot to Opened rather than keeping its
			// stars.
			Save.LevelProgress[0] = (int)LevelMap.States.ThreeStars;
			Save.WriteOnDisk(false);

			Press(KeyCode.W);

			Assert.Equal(2, Save.UnlockedLevels);
			Assert.Equal(new[] { (int)LevelMap.States.Opened, (int)LevelMap.States.Locked }, Save.LevelProgress);
			Assert.Equal(1, Save.LastLevel);
			Assert.Equal("1,0", Saved("LevelProgress"));
			// With two unlocked slots, both the scroll limit and the current scroll position sit
			// at 2.
			Assert.Equal(2f, LevelMap.ScrollingMaxPosition);
			Assert.Equal(2f, LevelMap.ScrollingPosition);
			Assert.Equal(0, Main.ProgressStars);
		}

		[Fact]
		public void UnlockKeyOnAWallSlotDestroysTheWallWithoutSaving()
		{
			// Unlocked levels start at 1, so five presses reach 6, and the last unlocked slot,
			// index 5, is not a level.
			for (int i = 0; i < 5; i++)
			{
				Press(KeyCode.W);
			}
			Assert.False(LevelMap.IsLevel(Save.UnlockedLevels - 1));

			Press(KeyCode.W);

			Assert.Equal(7, Save.UnlockedLevels);
			Assert.Equal((int)LevelMap.States.Opened, Save.LevelProgress[5]);
			Assert.Equal((int)LevelMap.States.Locked, Save.LevelProgress.Last());
			Assert.Equal(6, Save.LastLevel);
			// Memory now holds 7 unlocked levels while the file still reads 6, which shows that
			// this press wrote nothing to disk.
			Assert.Equal("6", Saved("UnlockedLevels"));
		}

		[Fact]
		public void LargeUnlockKeyOpens180Levels()
		{
			Press(KeyCode.L);

			// The count of 181 includes the trailing locked slot at index 180, after 180 opened
			// levels.
			Assert.Equal(181, Save.UnlockedLevels);
			Assert.Equal(180, Save.LevelProgress.Count(s => s == (int)LevelMap.States.Opened));
			Assert.Equal((int)LevelMap.States.Locked, Save.LevelProgress[180]);
			Assert.Equal(180, Save.LastLevel);
		}

		[Fact]
		public void ResetKeyStartsANewGameOnDisk()
		{
			// Gold and an unlock are applied first so that R has non-default values to wipe, both
			// in memory and on disk.
			Press(KeyCode.G);
			Press(KeyCode.W);

			Press(KeyCode.R);

			Assert.Equal(0, Save.Gold);
			Assert.Equal(new[] { (int)LevelMap.States.Locked }, Save.LevelProgress);
			Assert.Equal("0", Saved("Gold"));
			Assert.Equal("1", Saved("UnlockedLevels"));
		}

		[Fact]
		public void ConsoleKeyShowsTheLinesLoggedAfterItAndTogglesOff()
		{
			// This line is logged before the console opens, and it must not appear among the
			// console's lines.
			DebugLogger.Log("before");
			Press(KeyCode.C);
			Press(KeyCode.G);

			var console = Assert.Single(Live<tk2dTextMesh>(), t => t.name == "Console");
			Assert.Equal("Add +2000000 gold! Current gold: 2000000", console.text);

			Press(KeyCode.C);
			// One more frame runs after the second C press before the test checks that the Console
			// text mesh is gone.
			PlayerLoop.RunFrame(Frame);

			Assert.False(DebugLogger.UseConsole);
			Assert.DoesNotContain(Live<tk2dTextMesh>(), t => t.name == "Console");
		}

		[Fact]
		public void AdKeyPaysTheRewardForAFinishedAd()
		{
			Press(KeyCode.A);

			Assert.Equal(100, Save.Gold);
			Assert.Equal("100", Saved("Gold"));
		}

		[Fact]
		public void ScreenshotKeysCaptureOneFrameOrEveryFrameUntilStopped()
		{
			// The base constructor emptied DataPath, so exactly one screenshot file here means P
			// captured a single frame.
			Press(KeyCode.P);
			Assert.Single(Directory.GetFiles(DataPath, "Screenshot_*.png"));

			// The frame counter is read before V starts capturing. No Frame file exists right
			// after the first V press, and across the two run frames and the stopping press
			// exactly three files numbered from that counter appear. The two frames after stopping
			// add none.
			var firstFrame = DebugSettings.ContinuousScreenshotingFrameNumber;
			Press(KeyCode.V);
			Assert.Empty(Directory.GetFiles(DataPath, "Frame_*.png"));
			Run(2 * Frame);
			Press(KeyCode.V);
			Run(2 * Frame);

			Assert.Equal(new[] { firstFrame, firstFrame + 1, firstFrame + 2 }.Select(n => "Frame_" + n + ".png"),
				Directory.GetFiles(DataPath, "Frame_*.png").Select(Path.GetFileName).OrderBy(n => n.Length).ThenBy(n => n));
		}

		[Fact]
		public void SpellbookOfferCommandOffersItFor25Seconds()
		{
			// The time is taken before the call, so an offer lasting 25 seconds ends between 25000
			// and 26000 ms after it.
			var now = Main.GetCurrentUnixTimeMilliseconds();

			DebugSettings.DebugShowSpellbookSpecialOffer();

			Assert.Equal(Save.IapSpecialOffersStates.Offered, Save.SpellbookOfferState);
			Assert.InRange(Save.SpellbookOfferEndDate - now, 25000, 26000);
			Assert.True(Bank.RefreshIsNeeded);
		}

		[Fact]
		public void NotificationsCommandSchedulesSixWhereThePlatformHasThem()
		{
			DebugSettings.DebugTestLocalNotifications();

			Assert.True(LocalNotificationCenter.PermissionAsked);
			Assert.Equal(6, LocalNotificationCenter.Scheduled.Count);
			Assert.All(LocalNotificationCenter.Scheduled, n => Assert.Equal("Untitled Game", n.Title));
			Assert.Equal("The spellbook offer expires soon!", LocalNotificationCenter.Scheduled[5].Text);
			// Each fire time is measured after scheduling, so it falls slightly short of its
			// target. Ceiling turns, for example, 9.99 into 10 for the 10 to 35 second sequence in
			// 5 second steps.
			var seconds = LocalNotificationCenter.Scheduled.Select(n => (n.FireTime - DateTime.Now).TotalSeconds).ToArray();
			Assert.Equal(new[] { 10, 15, 20, 25, 30, 35 }, seconds.Select(s => (int)Math.Ceiling(s)));

			LocalNotificationCenter.Scheduled.Clear();
			// The base sets the platform to Android. On WebGLPlayer the same command schedules
			// nothing.
			Application.platform = RuntimePlatform.WebGLPlayer;
			DebugSettings.DebugTestLocalNotifications();

			Assert.Empty(LocalNotificationCenter.Scheduled);
		}
	}
}
