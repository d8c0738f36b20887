using System.ComponentModel;

/// <summary>
/// What a run counts. The value is the index in Game.achievements (34 slots), and several callers
/// use the raw index, so values must not move. Levels use these as objectives; the Description is
/// the language key of the objective text, where "#" stands for the quantity.
/// Zombie prefabs pick their own kill, run-over and attach counters (0-4, 6-10, 12-16 follow
/// eZombieType) and weapons their kill counter; the other slots are written by the game directly.
/// </summary>
public enum AchievementType
{
    [Description("lblAchievementZombieNormalKills")]
    ZombieNormalKills = 0,
    [Description("lblAchievementZombieFatKills")]
    ZombieFatKills = 1,
    [Description("lblAchievementZombieRunnerKills")]
    ZombieRunnerKills = 2,
    [Description("lblAchievementZombieArmoredKills")]
    ZombieArmoredKills = 3,
    [Description("lblAchievementZombieCrawlerKills")]
    ZombieCrawlerKills = 4,
    /// <summary>Every kill.</summary>
    [Description("lblAchievementZombieKills")]
    ZombieKills = 5,

    [Description("lblAchievementZombieNormalRunOver")]
    ZombieNormalRunOver = 6,
    [Description("lblAchievementZombieFatRunOver")]
    ZombieFatRunOver = 7,
    [Description("lblAchievementZombieRunnerRunOver")]
    ZombieRunnerRunOver = 8,
    [Description("lblAchievementZombieArmoredRunOver")]
    ZombieArmoredRunOver = 9,
    [Description("lblAchievementZombieCrawlerRunOver")]
    ZombieCrawlerRunOver = 10,
    /// <summary>Every zombie killed by running it over.</summary>
    [Description("lblAchievementRunOverKills")]
    RunOverKills = 11,

    [Description("lblAchievementZombieNormalAttached")]
    ZombieNormalAttached = 12,
    [Description("lblAchievementZombieFatAttached")]
    ZombieFatAttached = 13,
    [Description("lblAchievementZombieRunnerAttached")]
    ZombieRunnerAttached = 14,
    [Description("lblAchievementZombieArmoredAttached")]
    ZombieArmoredAttached = 15,
    [Description("lblAchievementZombieCrawlerAttached")]
    ZombieCrawlerAttached = 16,
    /// <summary>Every zombie that grabbed onto the car.</summary>
    [Description("lblAchievementZombiesAttached")]
    ZombiesAttached = 17,

    /// <summary>Damaging obstacles hit.</summary>
    [Description("lblAchievementCarCrashes")]
    CarCrashes = 18,
    [Description("lblAchievementCarFlips")]
    CarFlips = 19,
    /// <summary>Longest distance without a crash.</summary>
    [Description("lblAchievementDeepestRunWithoutDying")]
    DeepestRunWithoutDying = 20,
    /// <summary>Longest distance without a zombie grabbing onto the car.</summary>
    [Description("lblAchievementBestMultiplierWithoutDying")]
    BestMultiplierWithoutDying = 21,
    [Description("lblAchievementTotalMetersDriven")]
    TotalMetersDriven = 22,

    [Description("lblAchievementMachinegunKills")]
    MachinegunKills = 23,
    [Description("lblAchievementCal50Kills")]
    Cal50Kills = 24,
    [Description("lblAchievementMinigunKills")]
    MinigunKills = 25,
    [Description("lblAchievementShotgunKills")]
    ShotgunKills = 26,
    [Description("lblAchievementPlasmaCannonKills")]
    PlasmaCannonKills = 27,
    [Description("lblAchievementAttachedKills")]
    AttachedKills = 28,
    [Description("lblAchievementTeslaKills")]
    TeslaKills = 29,
    /// <summary>Zombies burnt to death.</summary>
    [Description("lblAchievementFireKills")]
    FireKills = 30,
    [Description("lblAchievementBestCombo")]
    BestCombo = 31,
    /// <summary>Zombies killed by a rocket or pumpkin explosion.</summary>
    [Description("lblAchievementRocketKills")]
    RocketKills = 32,
    /// <summary>Zombies killed by a snow cannon explosion.</summary>
    [Description("lblAchievementIceKills")]
    IceKills = 33
}
