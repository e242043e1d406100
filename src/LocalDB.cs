using UnityEngine;

/// <summary>
/// The save, on PlayerPrefs. An event's reward states are true while the reward is pending and
/// false once it is earned or paid out.
/// </summary>
public static class LocalDB {

    /// <summary>The server's time less the time since the level loaded, in Unix seconds.</summary>
    public static long serverTime { get; private set; }

    public static void updateServerTime (long time) {
        serverTime = time - (long)Time.timeSinceLevelLoad;
    }

    /// <summary>The name the player chose.</summary>
    public static string playerChangedName {
        get { return PlayerPrefs.GetString ("PlayerChangedName", "Player"); }
        set { PlayerPrefs.SetString ("PlayerChangedName", value); }
    }

    /// <summary>"NoneYsk" until the leaderboard server has taken a name.</summary>
    public static string getDriverName () {
        return PlayerPrefs.GetString ("DriverName", "NoneYsk");
    }

    public static void updateDriverName (string driverName) {
        PlayerPrefs.SetString ("DriverName", driverName);
    }

    public static int curCarIdx {
        get { return PlayerPrefs.GetInt ("CurCarIdx", 0); }
        set { PlayerPrefs.SetInt ("CurCarIdx", value); }
    }

    /// <summary>The cars the save holds; it always holds its current car.</summary>
    public static bool isCarUnlocked (int idx, string carName) {
        return idx == curCarIdx || PlayerPrefs.GetInt ("CarUnlocked" + carName, 0) == 1;
    }

    public static int gold { get { return PlayerPrefs.GetInt ("Gold", 0); } }

    public static int diamond { get { return PlayerPrefs.GetInt ("Diamond", 0); } }

    public static void updateGold (int amount) {
        PlayerPrefs.SetInt ("Gold", gold + amount);
    }

    public static void updateDiamond (int amount) {
        PlayerPrefs.SetInt ("Diamond", diamond + amount);
    }

    public static bool getEvent1stRewardState (string rankTag) {
        return PlayerPrefs.GetInt ("Event1stRewardState" + rankTag, 1) == 1;
    }

    public static bool getEventFinishRewardState (string rankTag) {
        return PlayerPrefs.GetInt ("EventFinishRewardState" + rankTag, 1) == 1;
    }

    public static bool getEventWeakRewardState (string rankTag) {
        return PlayerPrefs.GetInt ("EventWeakRewardState" + rankTag, 1) == 1;
    }

    public static void updateEventWeakRewardState (bool state, string rankTag) {
        PlayerPrefs.SetInt ("EventWeakRewardState" + rankTag, state ? 1 : 0);
    }

    /// <summary>The player's rank on the tag's board; 0 when unranked.</summary>
    public static int getEventWeakRank (string rankTag) {
        return PlayerPrefs.GetInt ("EventWeakRank" + rankTag, 0);
    }

    /// <summary>Finish and FirstPos are stored by the race that earns them; 0 when none.</summary>
    public static int getEventRewardGold (string rankTag, XGlobal.EventRewardType type) {
        return PlayerPrefs.GetInt ("EventRewardGold" + type + rankTag, 0);
    }

    public static int getEventRewardDiamond (string rankTag, XGlobal.EventRewardType type) {
        return PlayerPrefs.GetInt ("EventRewardDiamond" + type + rankTag, 0);
    }

    /// <summary>The player's rank in a board reply of the server: its first line.</summary>
    private static int parseRank (string dataStr) {
        return int.Parse (dataStr.Split ('\n') [0]);
    }

    /// <summary>
    /// A round's final board: records the player's rank and the weekly reward it earns from the
    /// event's newReward, and offers that reward to the dialog.
    /// </summary>
    public static void updateLastRankData (XGlobal.RankType rankType, int idx, string rankTag, string dataStr) {
        int rank = parseRank (dataStr);
        PlayerPrefs.SetInt ("EventWeakRank" + rankTag, rank);
        XGameConfigs.EventReward rewards = XGlobal.eventsMatchList [idx].newReward;
        XGameConfigs.Reward reward = null;
        if (rank > 0 && rank <= 10) {
            reward = rewards.top10Reward;
        } else if (rank > 10 && rank <= 50) {
            reward = rewards.top50Reward;
        } else if (rank > 50 && rank <= 100) {
            reward = rewards.top100Reward;
        }
        PlayerPrefs.SetInt ("EventRewardGold" + XGlobal.EventRewardType.Weak + rankTag, reward == null ? 0 : reward.gold);
        PlayerPrefs.SetInt ("EventRewardDiamond" + XGlobal.EventRewardType.Weak + rankTag, reward == null ? 0 : reward.diamond);
        if (reward != null) {
            EventRacingDlg.curEventRankTag = rankTag;
        }
    }

    /// <summary>Sets the event's myNewRank; last, the round is over, also records it as final.</summary>
    public static void updateCurRankData (XGlobal.RankType rankType, int idx, string rankTag, string dataStr, bool last) {
        XGlobal.eventsMatchList [idx].myNewRank = parseRank (dataStr);
        if (last) {
            updateLastRankData (rankType, idx, rankTag, dataStr);
        }
    }
}
