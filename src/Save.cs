/*
 * Holds the player's saved progress in static fields and moves it to and from PlayerPrefs. NewGame
 * sets a fresh start. ReadFromDisk loads the stored values, or falls back to NewGame when no Gold
 * key exists. WriteOnDisk stores every field and then calls PlayerPrefs.Save. Arrays and lists are
 * stored as comma-joined strings and the longs as strings, since PlayerPrefs holds only int, float
 * and string values.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts
{
	public static class Save
	{
		public static long Gold;
		public static int[] UpgradeProgress;
		public static int UnlockedLevels;
		public static List<int> LevelProgress;
		public static int LastLevel;
		public static IapSpecialOffersStates SpellbookOfferState;
		public static long SpellbookOfferEndDate;
		public static string PurchasedIapsList;

		public static void NewGame()
		{
			Gold = 0;
			// One slot per UpgradeType, each starting at zero; Upgrades indexes this array by the
			// enum's int value.
			UpgradeProgress = new int[Main.CountEnum<Upgrades.UpgradeType>()];
			UnlockedLevels = 1;
			LevelProgress = new List<int> { (int)LevelMap.States.Locked };
			LastLevel = 0;
			SpellbookOfferState = IapSpecialOffersStates.NotOffered;
			SpellbookOfferEndDate = 0;
			PurchasedIapsList = string.Empty;
		}

		public static void ReadFromDisk()
		{
			if (!PlayerPrefs.HasKey("Gold"))
			{
				NewGame();
				return;
			}
			Gold = long.Parse(PlayerPrefs.GetString("Gold"));
			// Reads back the comma-joined form, e.g. "3,0,10" gives {3, 0, 10}; the array's length
			// comes from the save, not from the enum.
			UpgradeProgress = PlayerPrefs.GetString("UpgradeProgress").Split(',').Select(int.Parse).ToArray();
			UnlockedLevels = PlayerPrefs.GetInt("UnlockedLevels");
			LevelProgress = PlayerPrefs.GetString("LevelProgress").Split(',').Select(int.Parse).ToList();
			LastLevel = PlayerPrefs.GetInt("LastLevel");
			SpellbookOfferState = (IapSpecialOffersStates)PlayerPrefs.GetInt("SpellbookOfferState");
			SpellbookOfferEndDate = long.Parse(PlayerPrefs.GetString("SpellbookOfferEndDate"));
			PurchasedIapsList = PlayerPrefs.GetString("PurchasedIapsList");
		}

		public static void WriteOnDisk(bool log)
		{
			PlayerPrefs.SetString("Gold", Gold.ToString());
			PlayerPrefs.SetString("UpgradeProgress", string.Join(",", UpgradeProgress));
			PlayerPrefs.SetInt("UnlockedLevels", UnlockedLevels);
			PlayerPrefs.SetString("LevelProgress", string.Join(",", LevelProgress));
			PlayerPrefs.SetInt("LastLevel", LastLevel);
			PlayerPrefs.SetInt("SpellbookOfferState", (int)SpellbookOfferState);
			PlayerPrefs.SetString("SpellbookOfferEndDate", SpellbookOfferEndDate.ToString());
			PlayerPrefs.SetString("PurchasedIapsList", PurchasedIapsList);
			// Commits the values set above to storage.
			PlayerPrefs.Save();
			if (log)
			{
				DebugLogger.Log("Game saved");
			}
		}

		public enum IapSpecialOffersStates
		{
			NotOffered,
			Offered
		}
	}
}
