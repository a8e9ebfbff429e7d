/*
 * Tracks achievement unlock state in a lazily created singleton ScriptableObject. Initialize
 * registers an entry, with title and service ID, for each enum value. After that, Update reads the
 * remote unlocked flag for one achievement at a time through OpenFeintFacade, stepping from the
 * first enum value up to EA_MAX. Gameplay reports values to CheckToUnlockAchievement, which maps
 * thresholds to achievements. UnlockAchievement then either marks and submits them immediately or,
 * when deferring is on, queues them for DeferredUnlockAchievements. Submission happens only while
 * the facade is initialized and a user is logged in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChickenAchievementsManager : ScriptableObject
{
    private ChickenGame Game;
    private Color AchievementUnlockedColor = new Color(0.314f, 1f, 1f);
    private Color AchievementColor = new Color(1f, 0.314f, 1f);
    public Vector3 AchievementMsgLocation = new Vector3(80f, -200f, -160f);
    /// <summary>
    /// When true, UnlockAchievement queues achievements in DeferredAchievements instead of marking
    /// and submitting them.
    /// </summary>
    private bool bDeferUnlockingAchievements;
    /// <summary>
    /// Entries are structs, so changing one means reading it, modifying the copy and writing it
    /// back; SetAchievementUnlocked does this.
    /// </summary>
    private Dictionary<EAchievement, EAchievementEntry> AchievementEntries = new Dictionary<EAchievement, EAchievementEntry>();
    private static ChickenAchievementsManager instance;
    /// <summary>
    /// Holds no duplicates, because UnlockAchievement checks IndexOf before adding.
    /// </summary>
    private List<EAchievement> DeferredAchievements = new List<EAchievement>();
    private bool initialized;
    /// <summary>
    /// The next achievement whose remote state Update reads. It starts at the enum's first value
    /// and is incremented after each query until it reaches EA_MAX.
    /// </summary>
    private EAchievement pendingReadAchievement;
    /// <summary>
    /// True while a remote unlocked-query is outstanding. It ensures that only one query runs at a
    /// time.
    /// </summary>
    private bool busyReadingPendingAchievement;

    private ChickenAchievementsManager()
    {
    }

    //  static method

    public static ChickenAchievementsManager GetInstance()
    {
        // Creates the instance through CreateInstance on first use and returns the same object
        // afterwards.
        ChickenAchievementsManager result = (instance == null) 
                                            ? instance = CreateInstance<ChickenAchievementsManager>() 
                                            : instance;

        return result;
    }

    //  methods
    private void AddAchievement(EAchievement achievement, string title, int ID)
    {
        //Create a new entry
        EAchievementEntry EA = new EAchievementEntry();
        //Set the Name of the entry
        EA.AchievementTitle = title;
        //Set unlocked to false
        EA.hasUnlocked = false;
        //Set its ID for open feint
        EA.ID = ID;
        //Add the entry to the AchievementEntries
        AchievementEntries[achievement] = EA;
    }
    /// <summary>
    /// The dictionary indexer returns a copy of the struct, so assigning hasUnlocked to the copy
    /// alone would not change the stored entry. Writing the copy back is what makes the change
    /// stick. An achievement without an entry throws KeyNotFoundException.
    /// </summary>
    private void SetAchievementUnlocked(EAchievement achievement, bool hasUnlocked)
    {
        EAchievementEntry entry = AchievementEntries[achievement];
        entry.hasUnlocked = hasUnlocked;
        AchievementEntries[achievement] = entry;
    }
    /// <summary>
    /// Must run before Update does any work, since the initialized flag gates it. Calling it again
    /// overwrites every entry through the indexer and resets hasUnlocked to false rather than
    /// throwing on duplicates.
    /// </summary>
    public void Initialize()
    {
        AddAchievement(EAchievement.EA_HIGH_SCORE_200, "Top of the Pecking Order", 1046532);
        AddAchievement(EAchievement.EA_CHAIN_5, "Chicken Chain Comrade", 1046582);
        AddAchievement(EAchievement.EA_CHAIN_10, "Chicken Chain Captain", 1046592);
        AddAchievement(EAchievement.EA_5_MINUTES, "Iron Chicken", 1046612);
        AddAchievement(EAchievement.EA_2_MINUTES, "Brass Chicken", 1046602);
        AddAchievement(EAchievement.EA_CHICKEN_LIFE_30, "Chicken Supervisor", 1046632);
        AddAchievement(EAchievement.EA_CHICKEN_LIFE_70, "Chicken Protector", 1046642);
        AddAchievement(EAchievement.EA_CHICKEN_LIFE_120, "Chicken Guardian", 1046652);
        AddAchievement(EAchievement.EA_FOX_PICKUP_60, "Fox Frustrator", 1048762);
        AddAchievement(EAchievement.EA_BEAT_ALL_LEVELS, "Chicken Savior", 1046662);
        AddAchievement(EAchievement.EA_PLATINUM_FARM, "Farmer", 1048772);
        AddAchievement(EAchievement.EA_CHAIN_20, "Chicken Chain Commander", 1048882);
        AddAchievement(EAchievement.EA_CHICKENPOWER_100, "Chickens Overpowered", 1048732);
        AddAchievement(EAchievement.EA_6_MINUTES, "Golden Chicken", 1046622);
        AddAchievement(EAchievement.EA_MESSIAH, "Chicken Messiah", 1048742);
        AddAchievement(EAchievement.EA_CHICKENPOWER_50, "Chickens Empowered", 1048722);
        AddAchievement(EAchievement.EA_PLATINUM_CORN, "The Kernel", 1048782);
        AddAchievement(EAchievement.EA_PLATINUM_CACTUS, "Prickly Chicken", 1266302);
        AddAchievement(EAchievement.EA_PLATINUM_CREEK, "Chicken Abridged", 1266282);
        AddAchievement(EAchievement.EA_PLATINUM_WOODS, "Chicken Hood", 1266292);
        AddAchievement(EAchievement.EA_PLATINUM_SNOW, "Abominable Chicken", 1048792);
        AddAchievement(EAchievement.EA_TUTORIAL, "Egghead", 1048862);
        AddAchievement(EAchievement.EA_FOX_FAIL, "Dances with Foxes", 1048802);
        initialized = true;
    }
    /// <summary>
    /// Polls without blocking. When the outstanding query finishes, the result is stored for the
    /// pending achievement and the index advances. On a later frame the next query starts. Once
    /// pendingReadAchievement reaches EA_MAX, nothing more is read.
    /// </summary>
    public void Update()
    {
        if (!initialized)
        {
            return;
        }
        if (busyReadingPendingAchievement)
        {
            if (!OpenFeintFacade.GetInstance().IsAchievementUnlockedQueryInProgress())
            {
                SetAchievementUnlocked(pendingReadAchievement, OpenFeintFacade.GetInstance().IsAchievementUnlocked());
                busyReadingPendingAchievement = false;
                ++pendingReadAchievement;
            }
        }
        else if (pendingReadAchievement < EAchievement.EA_MAX)
        {
            ReadPendingAchievement();
        }
    }
    /// <summary>
    /// Relies on Initialize having added an entry for every value below EA_MAX; otherwise the ID
    /// lookup throws.
    /// </summary>
    private void ReadPendingAchievement()
    {
        busyReadingPendingAchievement = true;
        OpenFeintFacade.GetInstance().StartIsAchievementUnlockedQuery(AchievementEntries[pendingReadAchievement].ID);
    }
    /// <summary>
    /// Adds the entry on demand if Initialize has not registered it. A value with no case in the
    /// switch, such as EA_MAX, gets no entry, and the lookup below throws KeyNotFoundException. An
    /// achievement that is already unlocked is ignored.
    /// </summary>
    public void UnlockAchievement(EAchievement achievementToUnlock)
    {
        if (!AchievementEntries.ContainsKey(achievementToUnlock))
        {
            switch (achievementToUnlock)
            {
                case EAchievement.EA_HIGH_SCORE_200:
                    AddAchievement(EAchievement.EA_HIGH_SCORE_200, "Top of the Pecking Order", 1046532);
                    break;
                case EAchievement.EA_CHAIN_5:
                    AddAchievement(EAchievement.EA_CHAIN_5, "Chicken Chain Comrade", 1046582);
                    break;
                case EAchievement.EA_CHAIN_10:
                    AddAchievement(EAchievement.EA_CHAIN_10, "Chicken Chain Captain", 1046592);
                    break;
                case EAchievement.EA_5_MINUTES:
                    AddAchievement(EAchievement.EA_5_MINUTES, "Iron Chicken", 1046612);
                    break;
                case EAchievement.EA_2_MINUTES:
                    AddAchievement(EAchievement.EA_2_MINUTES, "Brass Chicken", 1046602);
                    break;
                case EAchievement.EA_CHICKEN_LIFE_30:
                    AddAchievement(EAchievement.EA_CHICKEN_LIFE_30, "Chicken Supervisor", 1046632);
                    break;
                case EAchievement.EA_CHICKEN_LIFE_70:
                    AddAchievement(EAchievement.EA_CHICKEN_LIFE_70, "Chicken Protector", 1046642);
                    break;
                case EAchievement.EA_CHICKEN_LIFE_120:
                    AddAchievement(EAchievement.EA_CHICKEN_LIFE_120, "Chicken Guardian", 1046652);
                    break;
                case EAchievement.EA_FOX_PICKUP_60:
                    AddAchievement(EAchievement.EA_FOX_PICKUP_60, "Fox Frustrator", 1048762);
                    break;
                case EAchievement.EA_BEAT_ALL_LEVELS:
                    AddAchievement(EAchievement.EA_BEAT_ALL_LEVELS, "Chicken Savior", 1046662);
                    break;
                case EAchievement.EA_PLATINUM_FARM:
                    AddAchievement(EAchievement.EA_PLATINUM_FARM, "Farmer", 1048772);
                    break;
                case EAchievement.EA_CHAIN_20:
                    AddAchievement(EAchievement.EA_CHAIN_20, "Chicken Chain Commander", 1048882);
                    break;
                case EAchievement.EA_CHICKENPOWER_100:
                    AddAchievement(EAchievement.EA_CHICKENPOWER_100, "Chickens Overpowered", 1048732);
                    break;
                case EAchievement.EA_6_MINUTES:
                    AddAchievement(EAchievement.EA_6_MINUTES, "Golden Chicken", 1046622);
                    break;
                case EAchievement.EA_MESSIAH:
                    AddAchievement(EAchievement.EA_MESSIAH, "Chicken Messiah", 1048742);
                    break;
                case EAchievement.EA_CHICKENPOWER_50:
                    AddAchievement(EAchievement.EA_CHICKENPOWER_50, "Chickens Empowered", 1048722);
                    break;
                case EAchievement.EA_PLATINUM_CORN:
                    AddAchievement(EAchievement.EA_PLATINUM_CORN, "The Kernel", 1048782);
                    break;
                case EAchievement.EA_PLATINUM_CREEK:
                    AddAchievement(EAchievement.EA_PLATINUM_CREEK, "Chicken Abridged", 1266282);
                    break;
                case EAchievement.EA_PLATINUM_WOODS:
                    AddAchievement(EAchievement.EA_PLATINUM_WOODS, "Chicken Hood", 1266292);
                    break;
                case EAchievement.EA_PLATINUM_SNOW:
                    AddAchievement(EAchievement.EA_PLATINUM_SNOW, "Abominable Chicken", 1048792);
                    break;
                case EAchievement.EA_TUTORIAL:
                    AddAchievement(EAchievement.EA_TUTORIAL, "Egghead", 1048862);
                    break;
                case EAchievement.EA_PLATINUM_CACTUS:
                    AddAchievement(EAchievement.EA_PLATINUM_CACTUS, "Prickly Chicken", 1266302);
                    break;
                case EAchievement.EA_FOX_FAIL:
                    AddAchievement(EAchievement.EA_FOX_FAIL, "Dances with Foxes", 1048802);
                    break;
            }
        }
        ChickenGame g = Utilities.GetGame();
        if (!AchievementEntries[achievementToUnlock].hasUnlocked)
        {
            // In deferred mode the sound plays once, when an achievement is first queued. Queuing
            // it again does nothing.
            if (bDeferUnlockingAchievements)
            {
                if (DeferredAchievements.IndexOf(achievementToUnlock) == -1)
                {
                    Utilities.GetAudioManager().PlayAchievementUnlockedSound();
                    DeferredAchievements.Add(achievementToUnlock);
                }
            }
            else
            {
                // The entry is marked unlocked before submission and regardless of login state, so
                // later calls for the same achievement do nothing further.
                Utilities.GetAudioManager().PlayAchievementUnlockedSound();
                //Set the entry's bool to true
                SetAchievementUnlocked(achievementToUnlock, true);
                SubmitAchievement(achievementToUnlock);
            }
        }
    }
    /// <summary>
    /// Does nothing unless deferral is on and a user is logged in. In that case the queue stays
    /// intact for a later call. The queue is walked from the end, and entries already unlocked are
    /// skipped. The whole queue is cleared afterwards.
    /// </summary>
    public void DeferredUnlockAchievements()
    {
        if (!bDeferUnlockingAchievements)
        {
            return;
        }
        if (!IsLoggedIn())
        {
            return;
        }
        int i = DeferredAchievements.Count - 1;
        while (i >= 0)
        {
            EAchievement achievement = DeferredAchievements[i];
            if (!AchievementEntries[achievement].hasUnlocked)
            {
                SetAchievementUnlocked(achievement, true);
                SubmitAchievement(achievement);
            }
            --i;
        }
 
        DeferredAchievements.Clear();
    }
    /// <summary>
    /// Without a logged-in user the submission is skipped silently, and the caller's local unlocked
    /// flag is left as set.
    /// </summary>
    private void SubmitAchievement(EAchievement achievementToUnlock)
    {
        if (IsLoggedIn())
        {
            OpenFeintFacade.GetInstance().SubmitAchievement(AchievementEntries[achievementToUnlock].ID);
        }
    }
    /// <summary>
    /// Maps a gameplay event and value to unlocks. During a tutorial, every set except EAC_TUTORIAL
    /// is ignored.
    /// </summary>
    public void CheckToUnlockAchievement(EAchievementCheckSet achievementSetCheck, int valueToCheck)
    {
        if (Utilities.GetGame().IsTutorial() && achievementSetCheck != EAchievementCheckSet.EAC_TUTORIAL)
        {
            return;
        }
        switch (achievementSetCheck)
        {
            case EAchievementCheckSet.EAC_TUTORIAL:
                UnlockAchievement(EAchievement.EA_TUTORIAL);
                break;
            // A value of 0 unlocks EA_FOX_FAIL, 1 unlocks EA_MESSIAH, and any other value unlocks
            // nothing.
            case EAchievementCheckSet.EAC_CHICKEN_DEATH:
                if (valueToCheck == 0)
                {
                    UnlockAchievement(EAchievement.EA_FOX_FAIL);
                }
                if (valueToCheck == 1)
                {
                    UnlockAchievement(EAchievement.EA_MESSIAH);
                }
                break;
            case EAchievementCheckSet.EAC_FOX_PICKUP:
                if (valueToCheck >= 180)
                {
                    UnlockAchievement(EAchievement.EA_FOX_PICKUP_60);
                }
                break;
            case EAchievementCheckSet.EAC_CHICKEN_LIFE:
                break;
            // The value selects one platinum achievement by index, 0 through 5. Values outside
            // that range unlock nothing.
            case EAchievementCheckSet.EAC_PLATINUM:
                if (valueToCheck == 0)
                {
                    //unlock farm
                    UnlockAchievement(EAchievement.EA_PLATINUM_FARM);
                }
                if (valueToCheck == 1)
                {
                    //unlock corn
                    UnlockAchievement(EAchievement.EA_PLATINUM_CORN);
                }
                if (valueToCheck == 2)
                {
                    //unlock snow
                    UnlockAchievement(EAchievement.EA_PLATINUM_SNOW);
                }
                if (valueToCheck == 3)
                {
                    //unlock creek
                    UnlockAchievement(EAchievement.EA_PLATINUM_CREEK);
                }
                if (valueToCheck == 4)
                {
                    //unlock woods
                    UnlockAchievement(EAchievement.EA_PLATINUM_WOODS);
                }
                if (valueToCheck == 5)
                {
                    //unlock cactus
                    UnlockAchievement(EAchievement.EA_PLATINUM_CACTUS);
                }
                break;
            // The checks are independent, so a high value unlocks every lower tier too. For
            // example, 400 unlocks all three, 250 unlocks EA_5_MINUTES and EA_2_MINUTES, and 100
            // unlocks none.
            case EAchievementCheckSet.EAC_TOTAL_PLAYTIME:
                if (valueToCheck >= 360)
                {
                    UnlockAchievement(EAchievement.EA_6_MINUTES);
                }
                if (valueToCheck >= 240)
                {
                    UnlockAchievement(EAchievement.EA_5_MINUTES);
                }
                if (valueToCheck >= 120)
                {
                    UnlockAchievement(EAchievement.EA_2_MINUTES);
                }
                break;
            // The else-if chain unlocks only the highest tier reached. For example, 16 unlocks
            // EA_CHAIN_10 only, 9 unlocks nothing, and 18 or more unlocks EA_CHAIN_20.
            case EAchievementCheckSet.EAC_CHAIN_LENGTH:
                if (valueToCheck >= 18)
                {
                    UnlockAchievement(EAchievement.EA_CHAIN_20);
                }
                else if (valueToCheck >= 15)
                {
                    UnlockAchievement(EAchievement.EA_CHAIN_10);
                }
                else if (valueToCheck >= 10)
                {
                    UnlockAchievement(EAchievement.EA_CHAIN_5);
                }
                break;
            case EAchievementCheckSet.EAC_HIGH_SCORE:
                if (valueToCheck >= 80000)
                {
                    UnlockAchievement(EAchievement.EA_HIGH_SCORE_200);
                }
                break;
            // Requires CompletedLevel indices 3 through 8, six levels, all to be true. The method
            // returns at the first incomplete one.
            case EAchievementCheckSet.EAC_LEVELS:
                for (int x = 3; x < 9; x++)
                {
                    if (!ChickenHighScore.GetInstance().CompletedLevel[x])
                    {
                        return;
                    }
                }
                //If we finished all levels..
                UnlockAchievement(EAchievement.EA_BEAT_ALL_LEVELS);
                break;
            // As with chain length, only the highest tier is unlocked. For example, 75 gives
            // EA_CHICKENPOWER_50 and 110 gives EA_CHICKENPOWER_100.
            case EAchievementCheckSet.EAC_CHICKEN_POWER:
                if (valueToCheck >= 110)
                {
                    UnlockAchievement(EAchievement.EA_CHICKENPOWER_100);
                }
                else if (valueToCheck >= 50)
                {
                    UnlockAchievement(EAchievement.EA_CHICKENPOWER_50);
                }
                break;
        }
    }
    /// <summary>
    /// Both the facade's initialization and the user's login must be true before anything is
    /// submitted or deferred achievements are flushed.
    /// </summary>
    private bool IsLoggedIn()
    {
        return OpenFeintFacade.GetInstance().isInitialized() && OpenFeintFacade.GetInstance().isUserLoggedIn();
    }

    // nested types

    public enum EAchievement
    {
        /// <summary>
        /// The declaration order sets the numeric values that Update steps through with ++. Every
        /// value before EA_MAX therefore needs an entry from Initialize, or the read loop throws.
        /// </summary>
        EA_HIGH_SCORE_200,
        EA_CHAIN_5,
        EA_CHAIN_10,
        EA_5_MINUTES,
        EA_2_MINUTES,
        EA_CHICKEN_LIFE_30,
        EA_CHICKEN_LIFE_70,
        EA_CHICKEN_LIFE_120,
        EA_MESSIAH,
        EA_FOX_PICKUP_60,
        EA_BEAT_ALL_LEVELS,
        EA_CHAIN_20,
        EA_CHICKENPOWER_50,
        EA_CHICKENPOWER_100,
        EA_6_MINUTES,
        EA_PLATINUM_FARM,
        EA_PLATINUM_CORN,
        EA_PLATINUM_SNOW,
        EA_PLATINUM_CREEK,
        EA_PLATINUM_WOODS,
        EA_PLATINUM_CACTUS,
        EA_FOX_FAIL,
        EA_TUTORIAL,
        /// <summary>
        /// A count marker that ends the read loop in Update. It has no entry of its own.
        /// </summary>
        EA_MAX
    }
    public enum EAchievementCheckSet
    {
        EAC_CHAIN_LENGTH,
        EAC_HIGH_SCORE,
        EAC_PLATINUM,
        EAC_CHICKEN_DEATH,
        EAC_TOTAL_PLAYTIME,
        EAC_CHICKEN_LIFE,
        EAC_FOX_PICKUP,
        EAC_LEVELS,
        EAC_CHICKEN_POWER,
        EAC_TUTORIAL
    }
    /// <summary>
    /// The locally tracked state for one achievement. It is stored by value in AchievementEntries.
    /// </summary>
    private struct EAchievementEntry
    {
        public string AchievementTitle;
        public bool hasUnlocked;
        public int ID;
    }
}
