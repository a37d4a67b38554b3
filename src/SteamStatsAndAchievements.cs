/*
 * Keeps the player's Steam stats and achievements mirrored in fields, adds each finished round's
 * results to them, writes them back to Steam, and posts round results to Steam leaderboards.
 * OnEnable registers the Steam callbacks. Update then requests stats once and waits until
 * OnUserStatsReceived marks them valid; after that it checks achievements and, whenever
 * m_bStoreStats is set, writes every stat and calls StoreStats. At game over, OnGameStateChange
 * adds the round's figures from GameManager and arms the upload flags. Update then calls
 * UpdateScoreInt and UpdateScoreFloat every frame, each board needing an Init lookup first, while
 * the static busy, s_initialized and per-board flags allow one Steam call at a time. Downloaded
 * leaderboard rows go through HaeData or HaeTopData to OnLeaderboardScoresDownloaded, which passes
 * formatted lines to GameManager.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System;
using Steamworks;

/// <summary>
/// Stats and achievement flags live in instance fields, but all leaderboard state is static, so
/// every instance of this component shares one current board, one busy flag and one set of upload
/// flags.
/// </summary>
internal class SteamStatsAndAchievements : MonoBehaviour
{

    private const ELeaderboardUploadScoreMethod s_leaderboardMethod = ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest;
    /// <summary>
    /// True only while s_currentLeaderboard holds a handle for a board that was found. It is
    /// cleared by Init, by the GameActive state, and after every upload that leaves more to send,
    /// so each later upload looks up its own board again.
    /// </summary>
    static private bool s_initialized = false;
    static private SteamLeaderboard_t s_currentLeaderboard;
    /// <summary>
    /// Each CallResult tracks one pending Steam call at a time, and Set points it at the newest
    /// call.
    /// </summary>
    static private CallResult<LeaderboardFindResult_t> m_findResult = new CallResult<LeaderboardFindResult_t>();
    static private CallResult<LeaderboardScoreUploaded_t> m_uploadResult = new CallResult<LeaderboardScoreUploaded_t>();

    /// <summary>
    /// Set at game over and cleared when the next round becomes active. While it is true, Update
    /// retries the pending leaderboard uploads every frame.
    /// </summary>
    static private bool uploadScore = false;
    /// <summary>
    /// Chooses between the top-ten download and the around-the-user download, and which GameManager
    /// writer gets the rows. Each Init overwrites it, so the latest lookup decides.
    /// </summary>
    static private bool topData = false;
    /// <summary>
    /// Both lists are replaced by new, empty lists on every download, so they only ever hold the
    /// latest board's rows.
    /// </summary>
    static private List<LeaderboardScore> scores = new List<LeaderboardScore>();
    static private List<string> localLeaderboard = new List<string>();
    /// <summary>
    /// Name of the board targeted by the latest UpdateScore call. OnLeaderboardUploadResult reads
    /// it to decide which flag to set. It stays fixed during an upload because the UpdateScore
    /// methods return on busy before they assign it.
    /// </summary>
    static private string debugID = "board";
    /// <summary>
    /// One flag per leaderboard for the current round. scoreUploaded becomes true once the ratio,
    /// reward, robbery and experience boards are all done, and timeUploaded covers the single time
    /// board.
    /// </summary>
    static private bool ratioUploaded = false;
    static private bool rewardUploaded = false;
    static private bool robberyUploaded = false;
    static private bool experienceUploaded = false;
    static private bool scoreUploaded = false;
    static private bool timeUploaded = false;
    /// <summary>
    /// True from the start of a lookup or upload until its result handler runs. While it is set,
    /// both UpdateScore methods return without doing anything, which is what keeps Steam calls
    /// strictly one after another.
    /// </summary>
    static private bool busy = false;
    static private string debugMsg = string.Empty;

    /// <summary>
    /// ToString of each member is used as the Steam API name, so renaming a member changes which
    /// Steam achievement is read or unlocked.
    /// </summary>
    private enum Achievement : int
    {
        ACH_BUSTED,
        ACH_ESCAPED,
        ACH_HUNDRED,
        ACH_ODOMETER,
        ACH_BIGMONEY,
        ACH_HOMERUN,
        ACH_LONGCHASE,
        ACH_HIGHRATIO
    };

    /// <summary>
    /// The names and descriptions here are only defaults. OnUserStatsReceived replaces them with
    /// Steam's display attributes for each achievement Steam recognises, and loads each m_bAchieved
    /// flag.
    /// </summary>
    private Achievement_t[] m_Achievements = new Achievement_t[] {
        new Achievement_t(Achievement.ACH_BUSTED, "You got caught.", ""),
        new Achievement_t(Achievement.ACH_ESCAPED, "You left the chase uncaught.", ""),
        new Achievement_t(Achievement.ACH_HUNDRED, "You have achieved 100 getaways.", ""),
        new Achievement_t(Achievement.ACH_ODOMETER, "You have driven million kilometers.", ""),
        new Achievement_t(Achievement.ACH_BIGMONEY, "100 000 loot during one round.", ""),
        new Achievement_t(Achievement.ACH_HOMERUN, "Take everything and escape.", ""),
        new Achievement_t(Achievement.ACH_LONGCHASE, "Escape for 10 minutes.", ""),
        new Achievement_t(Achievement.ACH_HIGHRATIO, "Achieve $500/sec reward ratio.", "")
    };

    /// <summary>
    /// Record for one achievement. Once m_bAchieved is true, Update skips the achievement, so it is
    /// never unlocked twice in one session.
    /// </summary>
    private class Achievement_t
    {
        public Achievement m_eAchievementID;
        public string m_strName;
        public string m_strDescription;
        public bool m_bAchieved;

        /// <summary>
        /// Creates an Achievement. You must also mirror the data provided here in https://partner.steamgames.com/apps/achievements/yourappid
        /// </summary>
        /// <param name="achievementID">The "API Name Progress Stat" used to uniquely identify the achievement.</param>
        /// <param name="name">The "Display Name" that will be shown to players in game and on the Steam Community.</param>
        /// <param name="desc">The "Description" that will be shown to players in game and on the Steam Community.</param>
        public Achievement_t(Achievement achievementID, string name, string desc)
        {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = desc;
            m_bAchieved = false;
        }
    }

    /// <summary>
    /// Half-width of the download around the player: the range -5 to +5 asks for up to five entries
    /// above the player, the player's own entry and five below.
    /// </summary>
    private int entryPlayerCount = 5;
    /// <summary>
    /// Length of the details buffer read for each downloaded entry.
    /// </summary>
    private int detailsMax = 3;
    /// <summary>
    /// Overwritten with the Steam name of the current board by HaeData and HaeTopData, which filter
    /// on it.
    /// </summary>
    private string boardName = "reward";

    // Game ID
    private CGameID m_GameID;

    // Did we get the stats from Steam?
    private bool m_bRequestedStats;
    /// <summary>
    /// Stays false until Steam reports stats successfully. Until then, Update stops before checking
    /// achievements or storing stats, and OnGameStateChange ignores every state change, so a round
    /// ending earlier is not counted.
    /// </summary>
    private bool m_bStatsValid;

    // Should we store stats this frame?
    private bool m_bStoreStats;

    // Current Stat details
    private int m_nExperience;

    /// <summary>
    /// Each of these fields mirrors the Steam stat of matching name read in OnUserStatsReceived and
    /// written back in Update's store block.
    /// </summary>
    private int m_nGamesTutorial;
    private int m_nGamesDesert;
    private int m_nGamesWinter;
    private int m_nGamesCoast;
    private int m_nGamesPeaks;
    private int m_nGamesUrban;
    private int m_nGamesBoulevard;
    private int m_nGamesArena;
    private int m_nGamesTestdrive;
    private int m_nTotalGames;
    private int m_nTotalGamesBusted;
    private int m_nTotalGamesEscaped;
    private int m_nTotalRobbery;
    /// <summary>
    /// An int total, which ACH_ODOMETER compares against 999999999, just under int.MaxValue
    /// (2147483647).
    /// </summary>
    private int m_nTotalDistance;
    private int m_nTotalBulletsShot;
    private int m_nLevelsMastered;
    /// <summary>
    /// Total chase time in seconds, accumulated from GameManager.getChaseTime at each game over.
    /// </summary>
    private float m_flTotalSecondsSurvived;
    private int m_nMaxMoney;
    private int m_nMaxMoneyDesert;
    private int m_nMaxMoneyWinter;
    private int m_nMaxMoneyCoast;
    private int m_nMaxMoneyPeaks;
    private int m_nMaxMoneyUrban;
    private int m_nMaxMoneyBoulevard;
    private int m_nMaxMoneyTestdrive;
    private int m_nMaxRatio;
    private float m_flMaxSecondsPeaks;
    private float m_flMaxSecondsChase;
    /// <summary>
    /// Derived value, recomputed at every store as total seconds divided by total games.
    /// </summary>
    private float m_flAverageLifespan;


    /// <summary>
    /// Kept in fields so the Steam callback registrations stay referenced for as long as this
    /// component exists.
    /// </summary>
    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<UserStatsStored_t> m_UserStatsStored;
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;
    public Hashtable taulukko;

    /// <summary>
    /// Created in OnEnable with OnLeaderboardScoresDownloaded as its handler. HaeData and
    /// HaeTopData only attach call handles to it.
    /// </summary>
    static private CallResult<LeaderboardScoresDownloaded_t> OnLeaderboardScoresDownloadedCallResult;

    private SteamLeaderboardEntries_t m_SteamLeaderboardEntries;
    static int pLeaderboardScoresDownloaded = 0;
    private bool doRender = false;

    public GUISkin customGUI;

    /// <summary>
    /// Returns before registering anything if Steam is not initialized. In that case no stats,
    /// store or download callbacks reach this component.
    /// </summary>
    void OnEnable()
    {
        if (!SteamManager.Initialized)
            return;
        // Cache the GameID for use in the Callbacks
        m_GameID = new CGameID(SteamUtils.GetAppID());

        m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
        m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
        m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

        // These need to be reset to get the stats upon an Assembly reload in the Editor.
        m_bRequestedStats = false;
        m_bStatsValid = false;

        // The object is static and is recreated on each enable, so downloads report to the handler
        // of the instance enabled last.
        OnLeaderboardScoresDownloadedCallResult = CallResult<LeaderboardScoresDownloaded_t>.Create(OnLeaderboardScoresDownloaded);

    }

    /// <summary>
    /// Only writes each immediate friend's persona name and online state to the Unity log.
    /// </summary>
    private void Friends()
    {
        int friendCount = SteamFriends.GetFriendCount(EFriendFlags.k_EFriendFlagImmediate);

        Debug.Log("[STEAM-FRIENDS] Listing " + friendCount + " Friends.");
        for (int i = 0; i < friendCount; ++i)
        {
            CSteamID friend = SteamFriends.GetFriendByIndex(i, EFriendFlags.k_EFriendFlagImmediate);
            string friendName = SteamFriends.GetFriendPersonaName(friend);
            EPersonaState friendState = SteamFriends.GetFriendPersonaState(friend);

            Debug.Log(friendName + " is " + friendState.ToString());
        }
    }
    //Experience
    public void SetXP(int amount)
    {
        // Raises experience to at least amount and never lowers it. For example, with 300 stored
        // on Steam, SetXP(250) keeps 300 and SetXP(400) gives 400. A negative amount is ignored.
        if (!SteamManager.Initialized)
        {
            MyDebug.Log("Steam not initialized, cancel xp");
            return;
        }

        if (amount < 0)
            return;

        MyDebug.Log("<color=#44FF22FF>SetXP: </color>" + amount);
        // Replaces the field with Steam's current xp value before the comparison.
        SteamUserStats.GetStat("xp", out m_nExperience);

        MyDebug.Log("<color=#44FF22FF>currentXP: </color>" + m_nExperience + ", wantedXP: " + amount);
        if (m_nExperience < amount)
            m_nExperience = amount;

        // The new value is only copied to PlayerPrefs and saved to disk here. The Steam write
        // waits for Update's store block, which m_bStoreStats triggers.
        UnityEngine.PlayerPrefs.SetInt("nExperience", m_nExperience);
        UnityEngine.PlayerPrefs.Save();
        m_bStoreStats = true;

    }
    /// <summary>
    /// Adds amount to Steam's current xp, so 300 plus GiveXP(25) gives 325. A negative amount is
    /// ignored, zero still shows a "+0" notice, and unlike SetXP this does not call
    /// PlayerPrefs.Save.
    /// </summary>
    public void GiveXP(int amount)
    {

        if (!SteamManager.Initialized)
        {
            MyDebug.Log("Steam not initialized, cancel xp");
            return;
        }

        if (amount < 0)
            return;

        MyDebug.Log("<color=#44FF22FF>GiveXP: </color>" + amount);
        SteamUserStats.GetStat("xp", out m_nExperience);
        MyDebug.Log("<color=#44FF22FF>currentXP: </color>" + m_nExperience + ", wantedXP: " + amount);
        m_nExperience += amount;
        UnityEngine.PlayerPrefs.SetInt("nExperience", m_nExperience);

        if (ChallengeManager.Instance != null)
            ChallengeManager.Instance.IlmoitusJeeJee("+" + amount, "XP GAINED!");

        m_bStoreStats = true;

    }
    void Update()
    {
        // GameManager is told the Steam status every frame. Without Steam, nothing below runs at
        // all.
        if (!SteamManager.Initialized)
        {
            if (GameManager.Instance != null)
                GameManager.Instance.setSteamStatus(false);

            return;
        }
        else
        {
            if (GameManager.Instance != null)
                GameManager.Instance.setSteamStatus(true);
        }



        // Trace of one round: the first pending UpdateScoreInt, for ratio_max, finds no loaded
        // board, calls Init and sets busy, so every later call this frame returns. Once the board
        // is found, the next frame uploads the ratio. The result handler then clears
        // s_initialized, so the frame after starts the robbery_total lookup, and so on board by
        // board.
        if (uploadScore)
        {

            // On test levels, the four score boards are marked done without uploading, which
            // leaves only the time board below to send.
            if (GameManager.Instance != null && !GameManager.Instance.isTestLevel())
            {
                if (!ratioUploaded)
                    UpdateScoreInt("ratio_max", m_nMaxRatio);

                if (!robberyUploaded)
                    UpdateScoreInt("robbery_total", m_nTotalRobbery);

                if (!rewardUploaded)
                {
                    // Level names map to boards: "dtroit" goes to reward_urban and "vegas" to
                    // reward_boulevard. Any other level, including testdrive, arena and tutorial,
                    // sends the overall best to reward_max.
                    if (MySceneLoader.loadedLevelName() == "desert")
                        UpdateScoreInt("reward_desert", m_nMaxMoneyDesert);
                    else if (MySceneLoader.loadedLevelName() == "winter")
                        UpdateScoreInt("reward_winter", m_nMaxMoneyWinter);
                    else if (MySceneLoader.loadedLevelName() == "coast")
                        UpdateScoreInt("reward_coast", m_nMaxMoneyCoast);
                    else if (MySceneLoader.loadedLevelName() == "peaks")
                        UpdateScoreInt("reward_peaks", m_nMaxMoneyPeaks);
                    else if (MySceneLoader.loadedLevelName() == "dtroit")
                        UpdateScoreInt("reward_urban", m_nMaxMoneyUrban);
                    else if (MySceneLoader.loadedLevelName() == "vegas")
                        UpdateScoreInt("reward_boulevard", m_nMaxMoneyBoulevard);
                    else
                        UpdateScoreInt("reward_max", m_nMaxMoney);
                }

                if (!experienceUploaded)
                    UpdateScoreInt("experience", m_nExperience);
            }
            else
            {
                ratioUploaded = true;
                rewardUploaded = true;
                robberyUploaded = true;
                experienceUploaded = true;
                scoreUploaded = true;
            }


            // The time upload only starts once scoreUploaded is true. Until then, an earlier score
            // call in the same frame has already set busy, and OnLeaderboardUploadResult relies on
            // this order to tell the time result apart.
            if (MySceneLoader.loadedLevelName() == "testdrive")
                UpdateScoreFloat("time_testdrive");
            else if (MySceneLoader.loadedLevelName() == "arena")
                UpdateScoreFloat("time_arena");
        }

        if (!m_bRequestedStats)
        {

            // Is Steam Loaded? if no, can't get stats, done
            if (!SteamManager.Initialized)
            {
                m_bRequestedStats = true;
                return;
            }

            // If yes, request our stats
            bool bSuccess = SteamUserStats.RequestCurrentStats();


            // This function should only return false if we weren't logged in, and we already checked that.
            // But handle it being false again anyway, just ask again later.
            m_bRequestedStats = bSuccess;
        }

        // Everything below needs Steam's values loaded first, otherwise it would check and store
        // values that are still zero.
        if (!m_bStatsValid)
            return;

        // Evaluate achievements
        foreach (Achievement_t achievement in m_Achievements)
        {
            // Skipped once achieved, so SetAchievement is not called again each frame.
            if (achievement.m_bAchieved)
                continue;

            switch (achievement.m_eAchievementID)
            {

                case Achievement.ACH_BUSTED:
                    if (m_nTotalGamesBusted != 0)
                        UnlockAchievement(achievement);
                    break;
                case Achievement.ACH_ESCAPED:
                    if (m_nTotalGamesEscaped != 0)
                        UnlockAchievement(achievement);
                    break;
                case Achievement.ACH_HUNDRED:
                    // The check counts total robberies, so 100 or more unlocks it.
                    if (m_nTotalRobbery >= 100)
                        UnlockAchievement(achievement);
                    break;
                case Achievement.ACH_ODOMETER:
                    // Needs a total distance of at least 1,000,000,000.
                    if (m_nTotalDistance > 999999999)
                        UnlockAchievement(achievement);
                    break;
                case Achievement.ACH_BIGMONEY:
                    if (m_nMaxMoney >= 100000)
                        UnlockAchievement(achievement);
                    break;
                case Achievement.ACH_HOMERUN:
                    // The answer comes from GameManager each frame and not from a stored stat.
                    if (GameManager.Instance.isHomerunDone())
                        UnlockAchievement(achievement);
                    break;
                case Achievement.ACH_LONGCHASE:

                    // 600 seconds is the ten-minute longest chase.
                    if (m_flMaxSecondsChase >= 600)
                        UnlockAchievement(achievement);

                    break;
                case Achievement.ACH_HIGHRATIO:
                    // Compared against the best per-round ratio kept by OnGameStateChange.
                    if (m_nMaxRatio >= 500)
                        UnlockAchievement(achievement);
                    break;
            }


        }

        // Store stats in the Steam database if necessary
        if (m_bStoreStats)
        {

            // already set any achievements in UnlockAchievement
            MyDebug.Log("Storing stats");
            // The total is rebuilt from its parts at every store, so the NumGames value loaded
            // from Steam is replaced. For example, 7 escaped and 3 busted store NumGames as 10.
            m_nTotalGames = m_nTotalGamesEscaped + m_nTotalGamesBusted;

            // set stats
            SteamUserStats.SetStat("NumPlayers", 1);
            SteamUserStats.SetStat("NumGames", m_nTotalGames);
            SteamUserStats.SetStat("NumGamesTutorial", m_nGamesTutorial);
            SteamUserStats.SetStat("NumGamesDesert", m_nGamesDesert);
            SteamUserStats.SetStat("NumGamesWinter", m_nGamesWinter);
            SteamUserStats.SetStat("NumGamesCoast", m_nGamesCoast);
            SteamUserStats.SetStat("NumGamesPeaks", m_nGamesPeaks);
            SteamUserStats.SetStat("NumGamesUrban", m_nGamesUrban);
            SteamUserStats.SetStat("NumGamesBoulevard", m_nGamesBoulevard);
            SteamUserStats.SetStat("NumGamesTestdrive", m_nGamesTestdrive);
            SteamUserStats.SetStat("NumGamesArena", m_nGamesArena);
            SteamUserStats.SetStat("xp", m_nExperience);
            UnityEngine.PlayerPrefs.SetInt("nExperience", m_nExperience);
            // Runs on every store, after the xp value has been copied to PlayerPrefs.
            UpgradeManager.Instance.CheckPerkUnlocks();
            SteamUserStats.SetStat("NumGamesBusted", m_nTotalGamesBusted);
            SteamUserStats.SetStat("NumGamesEscaped", m_nTotalGamesEscaped);
            SteamUserStats.SetStat("TotalSecondsSurvived", m_flTotalSecondsSurvived);
            SteamUserStats.SetStat("MaxSecondsChase", m_flMaxSecondsChase);
            SteamUserStats.SetStat("NumBulletsShot", m_nTotalBulletsShot);
            SteamUserStats.SetStat("NumRobbery", m_nTotalRobbery);
            SteamUserStats.SetStat("NumDistance", m_nTotalDistance);
            // For example, 1500 seconds survived over 10 games gives 150. With zero games it uses
            // 0 and does not divide.
            m_flAverageLifespan = m_nTotalGames > 0 ? m_flTotalSecondsSurvived / m_nTotalGames : 0f;
            SteamUserStats.SetStat("AverageLifespan", m_flAverageLifespan);
            SteamUserStats.SetStat("MaxMoney", m_nMaxMoney);
            SteamUserStats.SetStat("MaxMoneyDesert", m_nMaxMoneyDesert);
            SteamUserStats.SetStat("MaxMoneyWinter", m_nMaxMoneyWinter);
            SteamUserStats.SetStat("MaxMoneyCoast", m_nMaxMoneyCoast);
            SteamUserStats.SetStat("MaxMoneyPeaks", m_nMaxMoneyPeaks);
            SteamUserStats.SetStat("MaxMoneyUrban", m_nMaxMoneyUrban);
            SteamUserStats.SetStat("MaxMoneyBoulevard", m_nMaxMoneyBoulevard);
            SteamUserStats.SetStat("MaxMoneyTestdrive", m_nMaxMoneyTestdrive);
            SteamUserStats.SetStat("MaxRatio", m_nMaxRatio);

            // A true result only means the request was sent, and OnUserStatsStored reports the
            // outcome. A false result keeps m_bStoreStats set, so the next frame tries the whole
            // store again.
            bool bSuccess = SteamUserStats.StoreStats();
            // If this failed, we never sent anything to the server, try again later.
            m_bStoreStats = !bSuccess;
        }
    }

    public void OnGameStateChange(EClientGameState eNewState)
    {
        // Until stats are loaded, round results are dropped, because otherwise the loaded Steam
        // values would overwrite them later.
        if (!m_bStatsValid)
            return;

        if (eNewState == EClientGameState.k_EClientGameActive)
        {
            // A new round resets upload state. Clearing s_initialized forces a fresh lookup, and
            // clearing busy lets the first call start even if an earlier one never reported back.
            s_initialized = false;
            uploadScore = false;
            scoreUploaded = false;
            timeUploaded = false;
            busy = false;
        }
        else if (eNewState == EClientGameState.k_EClientGameOver)
        {
            MyDebug.Log("STATE SET: GAME OVER, tutorial:" + GameManager.Instance.isTutorial());
            // Every round counts as exactly one of escaped or busted, so the two add up to the
            // NumGames total.
            if (GameManager.Instance.win)
                m_nTotalGamesEscaped++;
            else
                m_nTotalGamesBusted++;

            m_flTotalSecondsSurvived += GameManager.Instance.getChaseTime();

            MyDebug.Log("<color=#FF7700FF>Previous XP: " + m_nExperience + " .. xp gained on this round: " + GameManager.Instance.getThisRoundExperience() + "</color>");
            m_nExperience += GameManager.Instance.getThisRoundExperience();
            m_nTotalRobbery += GameManager.Instance.nRobberies();
            m_nTotalDistance += GameManager.Instance.nTotalDistance();
            m_nTotalBulletsShot += GameManager.Instance.getBullets();
            // Maximums keep the larger value. For example, with a best of 80000 and a round reward
            // of 95000, MaxMoney becomes 95000, and the same rule then applies to the per-level
            // best.
            if (GameManager.Instance.getTotalReward() > m_nMaxMoney)
                m_nMaxMoney = GameManager.Instance.getTotalReward();

            if (GameManager.Instance.getChaseTime() > m_flMaxSecondsChase)
                m_flMaxSecondsChase = GameManager.Instance.getChaseTime();

            // Only the six reward levels and testdrive track a per-level money best. Arena and
            // tutorial only count games, and an unlisted level changes no per-level field.
            if (MySceneLoader.loadedLevelName() == "desert")
            {
                m_nGamesDesert++;
                if (GameManager.Instance.getTotalReward() > m_nMaxMoneyDesert)
                    m_nMaxMoneyDesert = GameManager.Instance.getTotalReward();
            }
            else if (MySceneLoader.loadedLevelName() == "winter")
            {
                m_nGamesWinter++;
                if (GameManager.Instance.getTotalReward() > m_nMaxMoneyWinter)
                    m_nMaxMoneyWinter = GameManager.Instance.getTotalReward();
            }
            else if (MySceneLoader.loadedLevelName() == "coast")
            {
                m_nGamesCoast++;
                if (GameManager.Instance.getTotalReward() > m_nMaxMoneyCoast)
                    m_nMaxMoneyCoast = GameManager.Instance.getTotalReward();
            }
            else if (MySceneLoader.loadedLevelName() == "peaks")
            {
                m_nGamesPeaks++;
                if (GameManager.Instance.getTotalReward() > m_nMaxMoneyPeaks)
                    m_nMaxMoneyPeaks = GameManager.Instance.getTotalReward();
            }
            else if (MySceneLoader.loadedLevelName() == "dtroit")
            {
                m_nGamesUrban++;
                if (GameManager.Instance.getTotalReward() > m_nMaxMoneyUrban)
                    m_nMaxMoneyUrban = GameManager.Instance.getTotalReward();

            }
            else if (MySceneLoader.loadedLevelName() == "vegas")
            {
                m_nGamesBoulevard++;
                if (GameManager.Instance.getTotalReward() > m_nMaxMoneyBoulevard)
                    m_nMaxMoneyBoulevard = GameManager.Instance.getTotalReward();

            }
            else if (MySceneLoader.loadedLevelName() == "testdrive")
            {
                m_nGamesTestdrive++;
                if (GameManager.Instance.getTotalReward() > m_nMaxMoneyTestdrive)
                    m_nMaxMoneyTestdrive = GameManager.Instance.getTotalReward();
            }
            else if (MySceneLoader.loadedLevelName() == "arena")
            {
                m_nGamesArena++;
            }
            else if (MySceneLoader.loadedLevelName() == "tutorial")
            {
                m_nGamesTutorial++;
            }

            if (GameManager.Instance.getRatio() > m_nMaxRatio)
                m_nMaxRatio = GameManager.Instance.getRatio();

            // Uploading scores
            busy = false;
            scoreUploaded = false;
            timeUploaded = false;
            ratioUploaded = false;
            rewardUploaded = false;
            robberyUploaded = false;
            experienceUploaded = false;
            MyDebug.Log("UPLOAD STARTED");
            uploadScore = true;
            // Also makes the next valid Update write all the new totals to Steam.
            m_bStoreStats = true;


        }
        else if (eNewState == EClientGameState.k_EClientSpendMoney)
        {

            // Each money-spending state grants one xp point through GiveXP, which also shows its
            // notification.
            GiveXP(1);
        }
    }


    /// <summary>
    /// The local flag is set first so Update stops checking this achievement. The Steam unlock
    /// stays pending until StoreStats runs in the same Update's store block.
    /// </summary>
    void UnlockAchievement(Achievement_t achievement)
    {
        achievement.m_bAchieved = true;

        // mark it down
        SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());

        // Store stats end of frame
        m_bStoreStats = true;
    }



    //-----------------------------------------------------------------------------
    // Purpose: We have stats data from Steam. It is authoritative, so update
    //			our data with those results now.
    //-----------------------------------------------------------------------------
    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        // Steam's values overwrite every mirrored field, so any local change not yet stored is
        // replaced.
        if (!SteamManager.Initialized)
            return;

        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                Debug.Log("Received stats and achievements from Steam\n");

                m_bStatsValid = true;

                // load achievements
                foreach (Achievement_t ach in m_Achievements)
                {
                    // The out argument writes Steam's unlocked state straight into the record.
                    // Display name and description are only replaced when Steam recognises the API
                    // name; otherwise the defaults stay.
                    bool ret = SteamUserStats.GetAchievement(ach.m_eAchievementID.ToString(), out ach.m_bAchieved);
                    if (ret)
                    {
                        ach.m_strName = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "name");
                        ach.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "desc");
                    }
                    else
                    {
                        Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ach.m_eAchievementID +
                            "\nIs it registered in the Steam Partner site?");
                    }
                }

                // load stats
                SteamUserStats.GetStat("xp", out m_nExperience);
                // The copy to PlayerPrefs is not saved here.
                UnityEngine.PlayerPrefs.SetInt("nExperience", m_nExperience);
                SteamUserStats.GetStat("NumGames", out m_nTotalGames);
                SteamUserStats.GetStat("NumGamesTutorial", out m_nGamesTutorial);
                SteamUserStats.GetStat("NumGamesDesert", out m_nGamesDesert);
                SteamUserStats.GetStat("NumGamesWinter", out m_nGamesWinter);
                SteamUserStats.GetStat("NumGamesCoast", out m_nGamesCoast);
                SteamUserStats.GetStat("NumGamesPeaks", out m_nGamesPeaks);
                SteamUserStats.GetStat("NumGamesUrban", out m_nGamesUrban);
                SteamUserStats.GetStat("NumGamesBoulevard", out m_nGamesBoulevard);
                SteamUserStats.GetStat("NumGamesTestdrive", out m_nGamesTestdrive);
                SteamUserStats.GetStat("NumGamesArena", out m_nGamesArena);
                SteamUserStats.GetStat("NumGamesBusted", out m_nTotalGamesBusted);
                SteamUserStats.GetStat("NumGamesEscaped", out m_nTotalGamesEscaped);
                SteamUserStats.GetStat("NumRobbery", out m_nTotalRobbery);
                SteamUserStats.GetStat("NumDistance", out m_nTotalDistance);
                SteamUserStats.GetStat("TotalSecondsSurvived", out m_flTotalSecondsSurvived);
                SteamUserStats.GetStat("NumBulletsShot", out m_nTotalBulletsShot);
                // This value is recomputed from total seconds and games at the next store, so the
                // loaded value only lasts until then.
                SteamUserStats.GetStat("AverageLifespan", out m_flAverageLifespan);
                SteamUserStats.GetStat("MaxMoney", out m_nMaxMoney);
                SteamUserStats.GetStat("MaxMoneyDesert", out m_nMaxMoneyDesert);
                SteamUserStats.GetStat("MaxMoneyWinter", out m_nMaxMoneyWinter);
                SteamUserStats.GetStat("MaxMoneyCoast", out m_nMaxMoneyCoast);
                SteamUserStats.GetStat("MaxMoneyPeaks", out m_nMaxMoneyPeaks);
                SteamUserStats.GetStat("MaxMoneyUrban", out m_nMaxMoneyUrban);
                SteamUserStats.GetStat("MaxMoneyBoulevard", out m_nMaxMoneyBoulevard);
                SteamUserStats.GetStat("MaxMoneyTestdrive", out m_nMaxMoneyTestdrive);
                SteamUserStats.GetStat("MaxRatio", out m_nMaxRatio);
                SteamUserStats.GetStat("MaxSecondsChase", out m_flMaxSecondsChase);

            }
            else
            {
                Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    //Hack to hide rest of ready scores
    private void ReWriteLocalBoard()
    {
        MyDebug.Log("DoubleCheck LocalBoard");
        // Each reward level starts a lookup in around-the-player mode, which leads to HaeData and
        // a fresh WriteLocalLeaderboard. Other levels do nothing.
        if (MySceneLoader.loadedLevelName() == "desert")
            Init("reward_desert", false);
        else if (MySceneLoader.loadedLevelName() == "winter")
            Init("reward_winter", false);
        else if (MySceneLoader.loadedLevelName() == "coast")
            Init("reward_coast", false);
        else if (MySceneLoader.loadedLevelName() == "peaks")
            Init("reward_peaks", false);
        else if (MySceneLoader.loadedLevelName() == "dtroit")
            Init("reward_urban", false);
        else if (MySceneLoader.loadedLevelName() == "vegas")
            Init("reward_boulevard", false);
    }



    //-----------------------------------------------------------------------------
    // Purpose: Our stats data was stored!
    //-----------------------------------------------------------------------------
    private void OnUserStatsStored(UserStatsStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                MyDebug.Log("StoreStats - <color=#22FFDDFF>success</color>");
            }
            else if (EResult.k_EResultInvalidParam == pCallback.m_eResult)
            {
                // One or more stats we set broke a constraint. They've been reverted,
                // and we should re-iterate the values now to keep in sync.
                Debug.Log("StoreStats - some failed to validate");
                // Fake up a callback here so that we re-load the values.
                UserStatsReceived_t callback = new UserStatsReceived_t();
                // An OK result and this game's id let the fake callback pass both checks in
                // OnUserStatsReceived, so every stat and achievement is read back from Steam.
                callback.m_eResult = EResult.k_EResultOK;
                callback.m_nGameID = (ulong)m_GameID;
                OnUserStatsReceived(callback);
            }
            else
            {
                Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    private void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // A maximum progress of zero means a full unlock. Any other value is a progress notice
            // with current and maximum counts.
            if (0 == pCallback.m_nMaxProgress)
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
            }
            else
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName +
                    "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
            }
        }
    }

    //Steam Leaderboards
    public void Init(string myLeaderboardID, bool topDataOnly)
    {

        // Without Steam, this only records a message and leaves busy and s_initialized unchanged.
        if (!SteamManager.Initialized)
        {
            debugMsg = "SteamManager not initialized";
            MyDebug.Log("<color=#FF7700>SteamManager not initialized</color>");
            return;
        }

        // Stored statically for OnLeaderboardFindResult and OnLeaderboardScoresDownloaded. The
        // last Init call decides for both.
        topData = topDataOnly;
        debugMsg = "Initializing..." + myLeaderboardID;
        MyDebug.Log(debugMsg);

        busy = true;
        // The handle counts as unloaded until OnLeaderboardFindResult confirms the new board, so
        // an upload can never go to the previous board in the meantime.
        s_initialized = false;

        SteamAPICall_t findAPICall = SteamUserStats.FindLeaderboard(myLeaderboardID);
        // The lookup runs asynchronously, and its result arrives later through
        // OnLeaderboardFindResult.
        m_findResult.Set(findAPICall, OnLeaderboardFindResult);
    }


    private void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool failure)
    {
        if (!SteamManager.Initialized)
            return;

        string error = string.Empty;
        error = (failure) ? "FAIL" : "FOUND";
        debugMsg = "LB found status: " + pCallback.m_bLeaderboardFound + " / boardID: " + pCallback.m_hSteamLeaderboard.m_SteamLeaderboard + " --" + error;
        MyDebug.Log(debugMsg);

        // The handle is marked as loaded only when the board was found; busy is cleared either way,
        // so a failed lookup is made again by the next UpdateScore* call.
        s_currentLeaderboard = pCallback.m_hSteamLeaderboard;
        s_initialized = !failure && pCallback.m_bLeaderboardFound != 0;
        // Top-only lookups go to the global top-ten download, and every other successful lookup
        // goes to the download around the player.
        if (s_initialized && topData)
            HaeTopData();
        else if (s_initialized)
            HaeData();

        busy = false;
    }


    private void HaeData()
    {
        boardName = SteamUserStats.GetLeaderboardName(s_currentLeaderboard);
        MyDebug.Log("Haetaan dataa, boardName:" + boardName);
        // Outside the leaderboards scene, only the reward and time boards are downloaded. The
        // ratio_max, robbery_total and experience lookups made during uploads stop here.
        if (MySceneLoader.loadedLevelName() != "leaderboards"
            && boardName != "reward_max"
            && boardName != "reward_desert"
            && boardName != "reward_winter"
            && boardName != "reward_coast"
            && boardName != "reward_peaks"
            && boardName != "reward_urban"
            && boardName != "reward_boulevard"
            && boardName != "reward_testdrive"
            && boardName != "time_testdrive"
            && boardName != "time_arena")
            return;

        int nLeaderboardEntryCount = SteamUserStats.GetLeaderboardEntryCount(s_currentLeaderboard);

        const ELeaderboardDataRequest leaderboardDataRequest = ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser;
        // Requests global entries from five ranks above the player to five below.
        SteamAPICall_t hSteamAPICall = SteamUserStats.DownloadLeaderboardEntries(s_currentLeaderboard, leaderboardDataRequest, -entryPlayerCount, entryPlayerCount);
        OnLeaderboardScoresDownloadedCallResult.Set(hSteamAPICall);

    }

    private void HaeTopData()
    {
        boardName = SteamUserStats.GetLeaderboardName(s_currentLeaderboard);
        MyDebug.Log("Haetaan dataa, boardName:" + boardName);
        // The top-ten download only runs in the leaderboards scene.
        if (MySceneLoader.loadedLevelName() != "leaderboards")
            return;

        int nLeaderboardEntryCount = SteamUserStats.GetLeaderboardEntryCount(s_currentLeaderboard);

        const ELeaderboardDataRequest leaderboardDataRequest = ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal;
        // Requests global ranks 1 to 10.
        SteamAPICall_t hSteamAPICall = SteamUserStats.DownloadLeaderboardEntries(s_currentLeaderboard, leaderboardDataRequest, 1, 10);
        // Set without a handler, so the result goes to OnLeaderboardScoresDownloaded, which was
        // given when the CallResult was created.
        OnLeaderboardScoresDownloadedCallResult.Set(hSteamAPICall);
    }

    //This is raw score!
    void OnLeaderboardScoresDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
    {

        // Rows from earlier downloads are dropped before the new ones are read.
        scores = new List<LeaderboardScore>();
        localLeaderboard = new List<string>();
        pLeaderboardScoresDownloaded = 1105;

        // We cannot assume we got back all of the entries we requested.
        // Print out the actual number we downloaded so we can get a count.
        int nEntryCount = pCallback.m_cEntryCount;
        string lbName = SteamUserStats.GetLeaderboardName(pCallback.m_hSteamLeaderboard);
        m_SteamLeaderboardEntries = pCallback.m_hSteamLeaderboardEntries;
        for (int i = 0; i < nEntryCount; ++i)
        {
            LeaderboardEntry_t leaderboardEntry;
            int[] details = new int[detailsMax];
            // Fills the entry struct for index i, together with up to detailsMax detail values.
            SteamUserStats.GetDownloadedLeaderboardEntry(m_SteamLeaderboardEntries, i, out leaderboardEntry, details, detailsMax);
            // Entries without a valid user id are left out of the list.
            if (leaderboardEntry.m_steamIDUser.IsValid())
            {
                LeaderboardScore newScore = new LeaderboardScore();
                newScore.m_Name = SteamFriends.GetFriendPersonaName(leaderboardEntry.m_steamIDUser);
                newScore.m_Rank = leaderboardEntry.m_nGlobalRank;
                newScore.m_Score = leaderboardEntry.m_nScore;
                newScore.boardName = lbName;

                scores.Add(newScore);
            }
        }

        for (int i = 0; i < scores.Count; i++)
        {
            localLeaderboard.Add(scores[i].Data());
        }

        // topData has the value set by the last Init, so a later Init with the other mode changes
        // which writer receives these rows.
        if (topData)
            GameManager.Instance.WriteLocalLeaderboardTops(localLeaderboard);
        else
            GameManager.Instance.WriteLocalLeaderboard(localLeaderboard);


    }

    //Scores
    public void UpdateScoreInt(string levelID, int score)
    {
        // Returns while a call is pending or once all four score boards are done for this round.
        if (scoreUploaded || busy)
            return;

        // Set before any lookup so that the result handler can match the flag to this board.
        debugID = levelID;
        // s_initialized only says that some board is loaded. It can only be this one because the
        // result handler clears it after each upload that leaves more to send. If it is not
        // loaded, this call starts the lookup, and a later call does the upload.
        if (!SteamManager.Initialized || !s_initialized)
        {
            debugMsg = "Can't upload to the leaderboard " + levelID + " because isn't loaded yet";
            MyDebug.Log(debugMsg);
            Init(levelID, false);
            return;
        }



        busy = true;
        debugMsg = "uploading score(" + score + ") to steam leaderboard (" + levelID + ")";
        MyDebug.Log(debugMsg);
        // KeepBest makes Steam keep the player's higher score. No detail values are attached.
        SteamAPICall_t hSteamAPICall = SteamUserStats.UploadLeaderboardScore(s_currentLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0);

        m_uploadResult.Set(hSteamAPICall, OnLeaderboardUploadResult);

    }

    public void UpdateScoreFloat(string levelID)
    {
        // The time comes from GameManager's chase time, and levelID only selects the board.
        if (timeUploaded || busy)
            return;

        debugID = levelID;
        if (!SteamManager.Initialized || !s_initialized)
        {
            debugMsg = "Can't upload to the leaderboard " + levelID + " because isn't loaded yet";
            MyDebug.Log(debugMsg);
            Init(levelID, false);
            return;
        }

        busy = true;
        float timeToUpdate = GameManager.Instance.getChaseTime();
        // Seconds become whole milliseconds, truncated: 83.4567 s gives 83456. With KeepBest, the
        // longer time is kept.
        int newTime = (int)(timeToUpdate * 1000f);
        debugMsg = "uploading score(" + newTime + ") to steam leaderboard (" + levelID + ")";
        MyDebug.Log(debugMsg);
        SteamAPICall_t hSteamAPICall = SteamUserStats.UploadLeaderboardScore(s_currentLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, newTime, null, 0);

        m_uploadResult.Set(hSteamAPICall, OnLeaderboardUploadResult);
    }


    private static void OnLeaderboardUploadResult(LeaderboardScoreUploaded_t pCallback, bool failure)
    {
        // Clearing busy here lets uploads resume once Steam is back.
        if (!SteamManager.Initialized)
        {
            busy = false;
            return;
        }


        string error = string.Empty;
        error = (failure) ? "FAILURE" : "SUCCESS";
        debugMsg = "<color=#00CCFF>LB: " + debugID + " / " + error + " / Completed: " + pCallback.m_bSuccess + " / OldRank: " + pCallback.m_nGlobalRankPrevious + " / NewRank: " + pCallback.m_nGlobalRankNew + " / Score: " + pCallback.m_nScore + " / ScoreChanged: " + pCallback.m_bScoreChanged + "</color>";
        MyDebug.Log(debugMsg);
        // A failed upload changes no flag and keeps the handle, so the next Update uploads the
        // same score to the same board again.
        if (!failure)
        {
            // The time upload only starts after scoreUploaded is true, so a success in that state
            // is the time board's result.
            if (scoreUploaded && !timeUploaded)
                timeUploaded = true;

            if (!scoreUploaded)
            {
                if (!ratioUploaded && debugID == "ratio_max")
                    ratioUploaded = true;

                // Matches every reward board, including reward_max. The new rank is stored under
                // the scene name plus "_reward_rank", for example "desert_reward_rank".
                if (!rewardUploaded && debugID.Contains("reward_"))
                {
                    rewardUploaded = true;
                    //player preferences
                    string myLocalKey = (MySceneLoader.loadedLevelName() + "_reward_rank");
                    PlayerPrefs.SetInt(myLocalKey, pCallback.m_nGlobalRankNew);
                    debugMsg = myLocalKey + " rank: " + PlayerPrefs.GetInt(myLocalKey);
                    MyDebug.Log(debugMsg);

                    // Writes again the rows downloaded when this reward board was looked up
                    // through HaeData.
                    if (topData)
                        GameManager.Instance.WriteLocalLeaderboardTops(localLeaderboard);
                    else
                        GameManager.Instance.WriteLocalLeaderboard(localLeaderboard);
                }

                if (!robberyUploaded && debugID == "robbery_total")
                {
                    robberyUploaded = true;
                    PlayerPrefs.SetInt("robbery_total", pCallback.m_nScore);
                    PlayerPrefs.SetInt("robbery_rank", pCallback.m_nGlobalRankNew);
                    // New rank minus previous rank: going from 120 to 95 stores -25. A negative
                    // change means the player moved up.
                    int rankMod = pCallback.m_nGlobalRankNew - pCallback.m_nGlobalRankPrevious;
                    PlayerPrefs.SetInt("robbery_rankChange", rankMod);
                    if (rankMod != 0)
                        PlayerPrefsX.SetBool("robbery_rankChanged", true);
                    else
                        PlayerPrefsX.SetBool("robbery_rankChanged", false);


                    PlayerPrefs.SetInt("robbery_rank", pCallback.m_nGlobalRankNew);
                    debugMsg = "ROBBERY SCORE: " + PlayerPrefs.GetInt("robbery_total") + ", RANK:" + PlayerPrefs.GetInt("robbery_rank");
                    MyDebug.Log(debugMsg);
                }

                if (!experienceUploaded && debugID == "experience")
                {
                    experienceUploaded = true;
                }



                // Only when all four score boards are done does the time upload become possible,
                // and the int uploads stop.
                if (ratioUploaded && rewardUploaded && robberyUploaded && experienceUploaded)
                    scoreUploaded = true;

                MyDebug.Log(" scoreUploadReady:" + scoreUploaded);
            }


            // While anything remains to send, the handle is dropped so the next UpdateScore call
            // looks up its own board instead of uploading to this one.
            if (!scoreUploaded || !timeUploaded)
                s_initialized = false;

        }

        // Cleared after success or failure, which lets the next Update start the next call.
        busy = false;

    }

}
