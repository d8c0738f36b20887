/*
 * Holds game-wide values: UI colours, leaderboard, achievement and event IDs with their
 * thresholds, quest IDs, store pack names and amounts, save keys and product identifiers. It also
 * holds a mission record and string helpers. Common itself keeps no instance state; its members
 * are constants, static colours and static methods. SplitStringLine wraps text into lines and
 * CountLines counts the lines of such text. GetEnumDescription reads a DescriptionAttribute from
 * an enum value.
 */
using UnityEngine;
using System;
using System.ComponentModel;

/// <summary>
/// Star count for a mission; a negative count means locked, so 0 stars still counts as unlocked, as
/// isUnlocked shows.
/// </summary>
public struct MissionData
{
    public int stars;

    public bool isUnlocked {
        get{

            return stars >= 0;
        }
    }
}


public class Common
{
    #region Strings Configuration

    #region Google Services

    /// <summary>
    /// Components are RGBA in the 0 to 1 range; these are static fields rather than constants, so
    /// any code can reassign them.
    /// </summary>
    public static Color greenColor = new Color(0.62f, 0.78f, 0.47f, 1f);
    public static Color redColor = new Color(1f, 0.44f, 0f, 1f);

    //LeaderBoards
    public const string IDLeaderBoard_Score = "YOUR_LEADERBOARD_SCORE_ID";
    public const string IDLeaderBoard_BestDrift = "YOUR_LEADERBOARD_BEST_DRIFT_ID";
    public const string IDLeaderBoard_Distance = "YOUR_LEADERBOARD_DISTANCE_ID";

    //Achievements
    public const string IDAchievement_CarWreck = "YOUR_ACHIEVEMENT_CAR_WRECK_ID";
    public const string IDAchievement_CarSmasher = "YOUR_ACHIEVEMENT_CAR_SMASHER_ID";
    public const string IDAchievement_DriftKing = "YOUR_ACHIEVEMENT_DRIFT_KING_ID";
    public const string IDAchievement_Drowned = "YOUR_ACHIEVEMENT_DROWNED_ID";
    public const string IDAchievement_FirstMission = "YOUR_ACHIEVEMENT_FIRST_MISSION_ID";
    public const string IDAchievement_FlawlessMission = "YOUR_ACHIEVEMENT_FLAWLESS_MISSION_ID";


    #endregion

    #region Strings

    //QuestMissions.CS
    public const string IDQuest_Bus = "IDQuest_Bus";
    /// <summary>
    /// Each quest ID string equals the name of its constant.
    /// </summary>
    public const string IDQuest_RoadWarrior = "IDQuest_RoadWarrior";
    public const string IDQuest_Fat = "IDQuest_Fat";
    public const string IDQuest_Shave = "IDQuest_Shave";
    public const string IDQuest_Trip = "IDQuest_Trip";
    public const string IDQuest_Chain = "IDQuest_Chain";
    public const string IDQuest_Breakfast = "IDQuest_Breakfast";
    public const string IDQuest_Fried = "IDQuest_Fried";
    public const string IDQuest_Luggage = "IDQuest_Luggage";

    #endregion

    #region Store Cash Packs Settings

    //Store
    public const string PackrewardedGoldName = "PackrewardedGold";
    /// <summary>
    /// Rewarded pack names pair by name with the PackrewardedGold and PackrewardedSilver amounts
    /// below.
    /// </summary>
    public const string PackrewardedSilverName = "PackrewardedSilver";

    /// <summary>
    /// Coin and ingot pack names are numbered 1 to 6 and line up with PackOneCoins to PackSixCoins
    /// and PackOneIngots to PackSixIngots.
    /// </summary>
    public const string PackCoinsOneName = "PackCoins1";
    public const string PackCoinsTwoName = "PackCoins2";
    public const string PackCoinsThreeName = "PackCoins3";
    public const string PackCoinsFourName = "PackCoins4";
    public const string PackCoinsFiveName = "PackCoins5";
    public const string PackCoinsSixName = "PackCoins6";

    public const string PackIngotsOneName = "PackIngots1";
    public const string PackIngotsTwoName = "PackIngots2";
    public const string PackIngotsThreeName = "PackIngots3";
    public const string PackIngotsFourName = "PackIngots4";
    public const string PackIngotsFiveName = "PackIngots5";
    public const string PackIngotsSixName = "PackIngots6";

    public const string StarterPackName = "StarterPack";
    public const string ConstantGiftR = "R";
    public const char ConstantGiftNumeral = '#';

    //Cash Packs quantity
    public const int PackOneCoins = 20000;
    /// <summary>
    /// Coin amounts grow with the pack number, from 20000 for pack one to 2400000 for pack six.
    /// </summary>
    public const int PackTwoCoins = 100000;
    public const int PackThreeCoins = 210000;
    public const int PackFourCoins = 440000;
    public const int PackFiveCoins = 1500000;
    public const int PackSixCoins = 2400000;

    public const int PackOneIngots = 15;
    public const int PackTwoIngots = 45;
    public const int PackThreeIngots = 75;
    public const int PackFourIngots = 150;
    public const int PackFiveIngots = 300;
    public const int PackSixIngots = 80000;

    public const int PackrewardedGold = 1;
    public const int PackrewardedSilver = 2000;

    //To Approuve Tutorial
    public const string keyTutorialFinished = "TutorialFinishedAndroid";

    //StarterPack
    public const int StarterPackExhaust = 7;
    public const int StarterPackSpoiler = 3;
    public const int StarterPackWheel = 1;
    public const int StarterPackPaint = 4;
    public const int StarterPackSilverCoins = 30000;
    public const int StarterPackGoldCoins = 10;


    #endregion

    #region GiftBox Settings

    /// <summary>
    /// The first two values are periods in hours; the other two cap how many free-ride missions and
    /// secret gifts are active at once.
    /// </summary>
    public const int HoursToMissionsRotation = 6;
    public const int HoursToGiftsRotation = 6;
    public const int MaxMissionsFreerideActives = 5;
    public const int MaxSecretGiftsActives = 3;

    #endregion

    #region Game Mechanics

    public const int MissionVelocityTimeMultiplier = 150;
    public const int MissionBillsCoinsMultiplier = 100;
    #endregion

    #region Saving references

    //For saving
    public const string keyCar = "Car";
    /// <summary>
    /// The strings, not the constant names, are what gets stored, so changing a value leaves data
    /// saved under the old string unread through these constants.
    /// </summary>
    public const string keyCarPaint = "CP";
    public const string keyCarSpoiler = "CS";
    public const string keyCarExhaust = "CE";
    public const string keyCarWheel = "CW";
    public const string keyCarUpgrade = "CU";
    public const string keyDifficult = "Difficult";
    public const string FirstAccessMission = "FirstAccessMission";
    public const string keyLanguague = "Languague";
    public const string keyControls = "Controls";
    public const string keyControlSide = "ControlSide";
    public const string keyIsRandom = "IsRandom";
    public const string keyLastGiftDate = "LastGiftDate";
    public const string keyLastGGPSSave = "LastGPSSave";
    public const string keyGPSPlayedTime = "GPSPlayedTime";
    public const string keyLastMissionFreerideDate = "LastMissionFreerideDate";
    public const string keyFilenameCloud = "FilenameSaved";

    #endregion

    #region Google Services
    public const int cVelocityRadar = 200;

    //First input to reset time out
    public const float cTimeToTimeOut = 20;

    //Events
    public const string eventZombieCrash = "YOUR_EVENT_ZOMBIE_CRASH_ID";
    public const string eventBushCrash = "YOUR_EVENT_BUSH_CRASH_ID";
    public const string eventFatKilled = "YOUR_EVENT_FAT_KILLED_ID";
    public const string eventAttachedKill = "YOUR_EVENT_ATTACHED_KILL_ID";
    public const string eventDistance = "YOUR_EVENT_DISTANCE_ID";
    public const string eventCombo = "YOUR_EVENT_COMBO_ID";
    public const string eventZombieKilled = "YOUR_EVENT_ZOMBIE_KILLED_ID";
    public const string eventZombieFried = "YOUR_EVENT_ZOMBIE_FRIED_ID";
    public const string eventExtraLuggage = "YOUR_EVENT_EXTRA_LUGGAGE_ID";
    #endregion

    #region Prefabs Velocity Coeficiente

    public const float cCoeficienteVelocidad = 2;

    #endregion

    #region Achievements Unlocked Quest
    public const string IDAchievementIncrOwnedCars = "pepe";
    public const string IDAchievementIncrOwnedWeapons = "pepe2";
    #endregion

    #region Achievements
    /// <summary>
    /// Each tiered achievement ID has a matching threshold constant that rises by tier: total
    /// meters from 50000 to 1000000, max meters from 1000 to 10000, total kills from 500 to 10000,
    /// max kills from 25 to 500 and max score from 10000 to 50000.
    /// </summary>
    public const string AchievementIDTotalMeters1 = "YOUR_ACHIEVEMENT_TOTAL_METERS_1_ID";
    public const int AchievementValueTotalMeters1 = 50000;
    public const string AchievementIDTotalMeters2 = "YOUR_ACHIEVEMENT_TOTAL_METERS_2_ID";
    public const int AchievementValueTotalMeters2 = 100000;
    public const string AchievementIDTotalMeters3 = "YOUR_ACHIEVEMENT_TOTAL_METERS_3_ID";
    public const int AchievementValueTotalMeters3 = 250000;
    public const string AchievementIDTotalMeters4 = "YOUR_ACHIEVEMENT_TOTAL_METERS_4_ID";
    public const int AchievementValueTotalMeters4 = 500000;
    public const string AchievementIDTotalMeters5 = "YOUR_ACHIEVEMENT_TOTAL_METERS_5_ID";
    public const int AchievementValueTotalMeters5 = 1000000;

    public const string AchievementIDMaxMeters1 = "YOUR_ACHIEVEMENT_MAX_METERS_1_ID";
    public const int AchievementValueMaxMeters1 = 1000;
    public const string AchievementIDMaxMeters2 = "YOUR_ACHIEVEMENT_MAX_METERS_2_ID";
    public const int AchievementValueMaxMeters2 = 2000;
    public const string AchievementIDMaxMeters3 = "YOUR_ACHIEVEMENT_MAX_METERS_3_ID";
    public const int AchievementValueMaxMeters3 = 5000;
    public const string AchievementIDMaxMeters4 = "YOUR_ACHIEVEMENT_MAX_METERS_4_ID";
    public const int AchievementValueMaxMeters4 = 7000;
    public const string AchievementIDMaxMeters5 = "YOUR_ACHIEVEMENT_MAX_METERS_5_ID";
    public const int AchievementValueMaxMeters5 = 10000;

    public const string AchievementIDTotalKills1 = "YOUR_ACHIEVEMENT_TOTAL_KILLS_1_ID";
    public const int AchievementValueTotalKills1 = 500;
    public const string AchievementIDTotalKills2 = "YOUR_ACHIEVEMENT_TOTAL_KILLS_2_ID";
    public const int AchievementValueTotalKills2 = 1000;
    public const string AchievementIDTotalKills3 = "YOUR_ACHIEVEMENT_TOTAL_KILLS_3_ID";
    public const int AchievementValueTotalKills3 = 2500;
    public const string AchievementIDTotalKills4 = "YOUR_ACHIEVEMENT_TOTAL_KILLS_4_ID";
    public const int AchievementValueTotalKills4 = 5000;
    public const string AchievementIDTotalKills5 = "YOUR_ACHIEVEMENT_TOTAL_KILLS_5_ID";
    public const int AchievementValueTotalKills5 = 10000;

    public const string AchievementIDMaxKills1 = "YOUR_ACHIEVEMENT_MAX_KILLS_1_ID";
    public const int AchievementValueMaxKills1 = 25;
    public const string AchievementIDMaxKills2 = "YOUR_ACHIEVEMENT_MAX_KILLS_2_ID";
    public const int AchievementValueMaxKills2 = 50;
    public const string AchievementIDMaxKills3 = "YOUR_ACHIEVEMENT_MAX_KILLS_3_ID";
    public const int AchievementValueMaxKills3 = 100;
    public const string AchievementIDMaxKills4 = "YOUR_ACHIEVEMENT_MAX_KILLS_4_ID";
    public const int AchievementValueMaxKills4 = 250;
    public const string AchievementIDMaxKills5 = "YOUR_ACHIEVEMENT_MAX_KILLS_5_ID";
    public const int AchievementValueMaxKills5 = 500;

    /// <summary>
    /// Total crashes and the mission-completion achievements have no threshold constant here.
    /// </summary>
    public const string AchievementIDTotalCrashes = "YOUR_ACHIEVEMENT_TOTAL_CRASHES_ID";

    public const string AchievementIDMaxScore1 = "YOUR_ACHIEVEMENT_MAX_SCORE_1_ID";
    public const int AchievementValueMaxScore1 = 10000;
    public const string AchievementIDMaxScore2 = "YOUR_ACHIEVEMENT_MAX_SCORE_2_ID";
    public const int AchievementValueMaxScore2 = 20000;
    public const string AchievementIDMaxScore3 = "YOUR_ACHIEVEMENT_MAX_SCORE_3_ID";
    public const int AchievementValueMaxScore3 = 30000;
    public const string AchievementIDMaxScore4 = "YOUR_ACHIEVEMENT_MAX_SCORE_4_ID";
    public const int AchievementValueMaxScore4 = 40000;
    public const string AchievementIDMaxScore5 = "YOUR_ACHIEVEMENT_MAX_SCORE_5_ID";
    public const int AchievementValueMaxScore5 = 50000;

    public const string AchievementIDCompleteMission1 = "YOUR_ACHIEVEMENT_COMPLETE_MISSION_1_ID";
    public const string AchievementIDCompleteMission5 = "YOUR_ACHIEVEMENT_COMPLETE_MISSION_5_ID";
    public const string AchievementIDCompleteMission10 = "YOUR_ACHIEVEMENT_COMPLETE_MISSION_10_ID";
    public const string AchievementIDCompleteMission15 = "YOUR_ACHIEVEMENT_COMPLETE_MISSION_15_ID";
    public const string AchievementIDCompleteMissionAll = "YOUR_ACHIEVEMENT_COMPLETE_MISSION_ALL_ID";


    #endregion

    public const string urlRate = "https://play.google.com/store/apps/details?id=com.example.zombiedrive";
    #endregion

    #region Store Product Identifiers

    /// <summary>
    /// Product identifiers pack1 to pack6 are separate strings from the PackCoins names above.
    /// </summary>
    public const string pack1 = "cashPack1";
    public const string pack2 = "cashPack2";
    public const string pack3 = "cashPack3";
    public const string pack4 = "cashPack4";
    public const string pack5 = "cashPack5";
    public const string pack6 = "cashPack6";

    public const string starterPack1 = "starterPack1";
    public const string starterPack2 = "starterPack2";
    public const string bundlePack = "bundlePack"; // Consumible

    public const string offer1 = "offer1"; 
    public const string offer2 = "offer2";
    public const string offer3 = "offer3"; 
    public const string offer4 = "offer4";
    public const string offer5 = "offer5";
    public const string offer6 = "offer6";

    /// <summary>
    /// Offer values are strings, so they must be parsed before any arithmetic; each offerNValue
    /// pairs with offerN by its number.
    /// </summary>
    public const string offer1Value = "120000";
    public const string offer2Value = "200000";
    public const string offer3Value = "375000";
    public const string offer4Value = "850000";
    public const string offer5Value = "2000000";
    public const string offer6Value = "4750000";

    #endregion

    /// <summary>
    /// Splits long strings for a determined line lenght
    /// </summary>
    /// <param name="theString">A string</param>
    /// <param name="lineLenght">Max lenght of the line</param>
    /// <returns>Returns the string splited</returns>
    public static string SplitStringLine(string theString, int lineLenght)
    {
        // Words are split on single spaces, so two spaces in a row give an empty word and an extra
        // space in the output; a null string throws here.
        var wordArray = theString.Split(' ');

        var sb = string.Empty;

        // The first word always starts the first line, even when it is longer than lineLenght; an
        // empty input gives an empty result.
        var line = wordArray[0];
        // The loop starts at index 1 because the first word already seeded line.
        for (var i = 1; i < wordArray.Length; i++)
        {
            var word = wordArray[i];

            // The joining space is not in this sum, so a joined line can reach lineLenght exactly
            // but never pass it. With lineLenght 8, "one two three" first builds "one two" (7
            // characters); then 7 + 5 >= 8 breaks before "three", returning "one two\nthree".
            if (line.Length + word.Length >= lineLenght)
            {
                line += "\n";
                sb += line;
                // A word too long for any line still goes on a line of its own, unsplit.
                line = word;
            }
            else
            {
                // The word fits, so it is joined to the current line with one space.
                line = line + ' ' + word;
            }

        }
        // The last line is appended without a trailing newline.
        sb += line;
        return sb;
    }

    /// <summary>
    /// Count the lines returns in a string
    /// </summary>
    /// <param name="theString">A string</param>
    /// <returns>Number of lines</returns>
    public static int CountLines(string theString)
    {
        // Starts at 1, so text with no newline, including an empty string, is one line; "a\nb"
        // gives 2, and a trailing newline adds one more.
        int numberOfLines = 1;
        char thechar;
        // Only '\n' is counted; a lone '\r' does not start a new line.
        for (var i = 0; i < theString.Length; i++)
        {
            thechar = theString[i];
            if (thechar == '\n')
            {
                numberOfLines++;
            }
        }
        return numberOfLines;
    }

    public static string GetEnumDescription(Enum value)
    {
        // Looks up the enum's field whose name is the value's text form.
        System.Reflection.FieldInfo fi = value.GetType().GetField(value.ToString(Configuration.Instance.currentCulture));

        // Inherited attributes are not searched, because the second argument is false.
        DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

        // Returns the text of the first DescriptionAttribute when the field has one, otherwise the
        // value's text form.
        if (attributes != null &&
            attributes.Length > 0)
            return attributes[0].Description;
        else
            return value.ToString(Configuration.Instance.currentCulture);
    }


}
