/*
 * Holds debug switches and developer cheat actions. Most switches are compile-time constants; a
 * few are static fields that can change while running. Each cheat that edits saved data follows
 * the same order: change Save or call Main, write the save to disk with Save.WriteOnDisk(false),
 * refresh any upgrade UI that is currently open, then log the result. The level cheats also keep
 * Save.UnlockedLevels, Save.LevelProgress and Save.LastLevel consistent, then refresh the level
 * map and the menu.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class DebugSettings
    {
        public const bool BalancingMode = false;
        /// <summary>
        /// Unlike the constants around them, these static values can be reassigned at runtime.
        /// </summary>
        public static float BalancingModeDamage = 1;
        public static float BalancingModeHealth = 6;
        public static float BalancingModeGold = 1000;
        public const bool StartOnLevel = false;
        public const bool ImmortalFort = false;
        public const bool OneShotFort = false;
        public const bool ShortLevel = false;
        public const bool HardmodeOn = false;

        public const bool SpawnDebugMonsters = false;
        public const bool SpawnDebugGroups = false;
        public const Monster.TypeOfMonster DebugSpawningMonster = Monster.TypeOfMonster.Worm;
        public const float DebugSpawnMonsterMinTime = 0.100f;
        public const float DebugSpawnMonsterMaxTime = 2f;

        public const bool ZeroSpellCooldowns = false;

        public const bool SpawnDebugBossAfterEveryLevel = false;
        public const Monster.TypeOfMonster DebugSpawningBoss = Monster.TypeOfMonster.Canibal;
        public const bool AlwaysDropSpellbook = false;

        public const bool AdsAlwaysEnabled = false;
        public const bool AdsAlwaysDiabled = false;
        public const bool AdsAlwaysNoFill = false;
        public const bool AdsShowStatusInConsole = false;
        public const bool InternetAlwaysExists = false;
        public const bool InternetAlwaysNotExists = false;
 
        public const bool UseDebugCastleSkin = false;
        public const Castle.CastleSkins DebugCastleSkin = Castle.CastleSkins.Swamp;
        public const bool CheapUpgrades = false;
        /// <summary>
        /// Amount passed to Upgrades.AddUpgradeProgress for every upgrade type by
        /// DebugCheatFullUpgrades.
        /// </summary>
        public const int UpAllUpgradesByCommand = 25;
        public const bool LowerFps = false;
        public const bool OnlyMobile = false;

        public const bool ResetSave = false;
        public const bool MuteSounds = false;
        /// <summary>
        /// Both level counts are used by the two unlock cheats and are shown in the help text.
        /// </summary>
        public const int NumberOfUnlockedLevelsByCommand = 1;
        public const int NumberOfUnlockedLevelsByCommandLarge = 180;

        public static bool ContinuousScreenshoting = false;
        public static long ContinuousScreenshotingFrameNumber = 0;

        public const bool TurnOnSpellbookOfferOverride = false;
        /// <summary>
        /// DebugShowSpellbookSpecialOffer adds this to the current Unix time from
        /// Main.GetCurrentUnixTimeMilliseconds. In milliseconds, that ends the test offer 25
        /// seconds later.
        /// </summary>
        public const long SpellbookOfferTestDate = 25000;

        public const bool ShowDebugCheatButtons = false;

        public const bool SendTestAnalyticsDataForIntegration = false;

        public const bool UseConsoleOnStart = false;
        public const bool ShowActiveButtonsNames = false;
        public const bool ShowDamage = false;
        public const bool HideWaveNumber = false;
        public const bool HideObjectivesTexts = false;
        

        public static void DebugCheatAddGold()
        {
            // A fixed grant that does not depend on the current balance.
            int goldIncrease = 2000000;

            Main.ChangeGold(goldIncrease, false, true);
            // Persisting right after the change keeps the cheat's result on disk before the UI
            // refresh and the log.
            Save.WriteOnDisk(false);

            // The refreshes run only when the matching UI object exists, so the cheat can also be
            // used when no upgrade screen is open.
            if (Main.GuiUpgradeWindow != null)
            {
                Main.RefreshUpgradeWindow(Main.CurrentUpgrade);
            }
            if (Main.GuiUpgrades != null)
            {
                Main.RefreshUpgradesTree();
            }

            DebugLogger.Log("Add +" + goldIncrease + " gold! Current gold: " + Save.Gold);
        }


        public static void DebugCheatDecreaseGold()
        {
            // Integer division rounds down. A balance of 7 loses 3 and keeps 4, and a balance of 1
            // loses 0, so repeated use shrinks the gold toward 1 but not to 0.
            long goldDecrease = Save.Gold / 2;

            Main.ChangeGold(-goldDecrease, false, true);
            Save.WriteOnDisk(false);

            if (Main.GuiUpgradeWindow != null)
            {
                Main.RefreshUpgradeWindow(Main.CurrentUpgrade);
            }
            if (Main.GuiUpgrades != null)
            {
                Main.RefreshUpgradesTree();
            }

            DebugLogger.Log("Decrease -" + goldDecrease + " gold! Current gold: " + Save.Gold);
        }


        public static void DebugCheatFullUpgrades()
        {
            // Upgrade all upgrades
            for (int i = 0; i < Main.CountEnum<Upgrades.UpgradeType>(); i++)
            {
                // The loop casts each index to the enum, so it relies on UpgradeType values
                // running from 0 to count minus 1 without gaps.
                Upgrades.AddUpgradeProgress((Upgrades.UpgradeType)i, UpAllUpgradesByCommand);
            }

            Save.WriteOnDisk(false);
            if (Main.GuiUpgradeWindow != null)
            {
                Main.RefreshUpgradeWindow(Main.CurrentUpgrade);
            }
            if (Main.GuiUpgrades != null)
            {
                Main.RefreshUpgradesTree();
            }

            DebugLogger.Log("All upgrades maxed");
        }


        public static void DebugCheatResetUpgrades()
        {
            // Downgrade all upgrades
            for (int i = 0; i < Main.CountEnum<Upgrades.UpgradeType>(); i++)
            {
                // This writes the saved progress array directly by the same enum ordinal instead
                // of going through Upgrades, so each entry simply becomes 0.
                Save.UpgradeProgress[i] = 0;
            }

            Save.WriteOnDisk(false);
            if (Main.GuiUpgradeWindow != null)
            {
                Main.RefreshUpgradeWindow(Main.CurrentUpgrade);
            }
            if (Main.GuiUpgrades != null)
            {
                Main.RefreshUpgradesTree();
            }

            DebugLogger.Log("All upgrades reseted");
        }


        public static void DebugCheatUnlockLevels()
        {
            // This is the old unlocked count, captured before the increase. It is used to index
            // the last existing LevelProgress entry.
            int newUnlockedLevel = Save.UnlockedLevels;

            // Index UnlockedLevels - 1 is the last unlocked map slot. If that slot is not a level,
            // the else branch destroys a wall instead and leaves the level data unchanged.
            if (LevelMap.IsLevel(Save.UnlockedLevels - 1))
            {
                // Trace with 5 unlocked levels: the count becomes 6, entry 4 changes from its old
                // state to Opened, and the loop adds nothing because i starts at 4 and the bound
                // is 6 - 2 = 4. Locked is then appended at index 5, and LastLevel becomes 5. This
                // assumes LevelProgress holds exactly one entry per previously unlocked level.
                Save.UnlockedLevels += NumberOfUnlockedLevelsByCommand;
                Save.LevelProgress[newUnlockedLevel - 1] = (int)LevelMap.States.Opened;

                for (int i = newUnlockedLevel - 1; i < Save.UnlockedLevels - 2; i++)
                {
                    Save.LevelProgress.Add((int)LevelMap.States.Opened);
                }

                Save.LevelProgress.Add((int)LevelMap.States.Locked);
                Save.LastLevel = Save.UnlockedLevels - 1;

                Save.WriteOnDisk(false);

                // The scroll limits are recomputed before scrolling so that the jump to the last
                // level uses the enlarged map range.
                LevelMap.RefreshScrollingMinMaxPositions();
                LevelMap.SetScrollingToLastLevel();
                // Stars and menu resources are recalculated from the updated progress, so this
                // runs after LevelProgress has been rewritten.
                Main.ProgressStars = Main.CalculateProgressStars();
                Main.RefreshMainMenuResources();

                DebugLogger.Log("New " + NumberOfUnlockedLevelsByCommand + " levels unlocked");
            }
            else
            {
                Main.DestroyWall(false);
                DebugLogger.Log("Wall unlocked");
            }
        }


        public static void DebugCheatUnlockLevelsLarge()
        {
            int newUnlockedLevel = Save.UnlockedLevels;

            if (LevelMap.IsLevel(Save.UnlockedLevels - 1))
            {
                // Same steps as DebugCheatUnlockLevels with the larger count. Starting from 5
                // levels, the count becomes 185, entry 4 becomes Opened, and the loop runs for i
                // from 4 to 182, appending 179 Opened entries at indices 5 to 183. Locked goes at
                // index 184, and LastLevel becomes 184.
                Save.UnlockedLevels += NumberOfUnlockedLevelsByCommandLarge;
                Save.LevelProgress[newUnlockedLevel - 1] = (int)LevelMap.States.Opened;

                for (int i = newUnlockedLevel - 1; i < Save.UnlockedLevels - 2; i++)
                {
                    Save.LevelProgress.Add((int)LevelMap.States.Opened);
                }

                Save.LevelProgress.Add((int)LevelMap.States.Locked);
                Save.LastLevel = Save.UnlockedLevels - 1;

                Save.WriteOnDisk(false);

                LevelMap.RefreshScrollingMinMaxPositions();
                LevelMap.SetScrollingToLastLevel();
                Main.ProgressStars = Main.CalculateProgressStars();
                Main.RefreshMainMenuResources();

                DebugLogger.Log("New " + NumberOfUnlockedLevelsByCommandLarge + " levels unlocked");
            }
            else
            {
                Main.DestroyWall(false);
                DebugLogger.Log("Wall unlocked");
            }
        }


        public static void DebugCheatShowConsole()
        {
            // Each call toggles the console: it creates the console when it is not in use and
            // removes it otherwise.
            if (!DebugLogger.UseConsole)
            {
                DebugLogger.CreateConsole();
            }
            else
            {
                DebugLogger.RemoveConsole();
            }
        }


        public static void DebugCheatShowAd()
        {
            // The reward amount is set before the video is shown, so the test ad pays 100.
            Ads.RewardForAd = 100;
            Ads.ShowVideoAd();
        }


        public static void DebugCheatResetProgress()
        {
            Main.ResetProgress();
        }


        public static void DebugShowSpellbookSpecialOffer()
        {
            // Marking the offer as offered and giving it an end time shortly in the future lets
            // the offer's display and expiry be tested. The Bank flag asks for the shop to be
            // refreshed.
            Save.SpellbookOfferState = Save.IapSpecialOffersStates.Offered;
            Save.SpellbookOfferEndDate = Main.GetCurrentUnixTimeMilliseconds() + SpellbookOfferTestDate;
            Bank.RefreshIsNeeded = true;
        }


        public static void DebugTestLocalNotifications()
        {
            // Nothing happens on platforms without notification support. Permission is requested
            // before anything is scheduled.
            if (Notifications.NotificationsAvailableOnPlatform())
            {
                Notifications.AskNotificationPermission();

                // Six notifications are scheduled 5 seconds apart, from 10 to 35 seconds after the
                // current local time. Each uses a different localized message under the same
                // localized title.
                string title = Localization.GetLocalizedText("#game_name");
                Notifications.CreateLocalNotification(title, Localization.GetLocalizedText("#local_notification_retention_days_v1"), System.DateTime.Now.AddSeconds(10));
                Notifications.CreateLocalNotification(title, Localization.GetLocalizedText("#local_notification_retention_days_v2"), System.DateTime.Now.AddSeconds(15));
                Notifications.CreateLocalNotification(title, Localization.GetLocalizedText("#local_notification_retention_days_v3"), System.DateTime.Now.AddSeconds(20));
                Notifications.CreateLocalNotification(title, Localization.GetLocalizedText("#local_notification_retention_weeks"), System.DateTime.Now.AddSeconds(25));
                Notifications.CreateLocalNotification(title, Localization.GetLocalizedText("#local_notification_retention_months"), System.DateTime.Now.AddSeconds(30));
                Notifications.CreateLocalNotification(title, Localization.GetLocalizedText("#notification_spellbook_offer_expires_soon"), System.DateTime.Now.AddSeconds(35));
            }
        }


        public static void DebugCheatShowHelp()
        {
            // The help text is drawn as a DebugHelp text effect at the origin. Each line pairs a
            // key letter with its action, and the level counts come from the constants above.
            TextEffect.AddTextEffect(new Vector3(), TextEffect.TypeOfEffect.DebugHelp, "HELP:" +
            "\n\nH — show Help" +
            "\nG — add Gold" +
            "\nD — Decrease gold" +
            "\nF — Full upgrades" +
            "\nU — reset Upgrades" +
            "\nW — unlock " + NumberOfUnlockedLevelsByCommand + " World levels" +
            "\nL — unlock a Lot of levels (" + NumberOfUnlockedLevelsByCommandLarge + ")" +
            "\nR — Reset progress" +
            "\nC — show Console" +
            "\nA — show Ad" +
            "\nP — Print screen" +
            "\nV — Video (screenshoting)", new Vector2(), -295f, -295f, 1);
        }
    }
}
