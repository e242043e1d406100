using System.Collections.Generic;

/// <summary>
/// The game's shared state: the events the game was started with, the chosen event, and car
/// lookups over XGameConfigs.
/// </summary>
public class XGlobal {

    public enum RankType {
        Global
    }

    public enum EventRewardType {
        Finish,
        FirstPos,
        Weak
    }

    public static readonly XGlobal instance = new XGlobal ();

    public static List<XGameConfigs.Match> eventsMatchList = new List<XGameConfigs.Match> ();

    public static int curEventIdx;

    public string getCarNameByIdx (int idx) {
        return XGameConfigs.instance.cars [idx].name;
    }

    /// <summary>-1 when no car has the name.</summary>
    public int getCarIdxByName (string carName) {
        return XGameConfigs.instance.cars.FindIndex (car => car.name.Equals (carName));
    }

    public List<XGameConfigs.Car> getCarListByCarRange (XGameConfigs.CarRange carRange) {
        return XGameConfigs.instance.cars.FindAll (car => car.carRangeId == carRange);
    }

    /// <summary>
    /// Sends the name to the leaderboard server; once it answers, save keeps it as the driver
    /// name. The callback learns whether the server answered.
    /// </summary>
    public void submitDriverName (string driverName, System.Action<bool> callback, bool save) {
        IvyCloudNew.Instance.RequestSetPlayerName (driverName, delegate (string dataStr) {
            bool answered = !string.IsNullOrEmpty (dataStr);
            if (answered && save) {
                LocalDB.updateDriverName (driverName);
            }
            if (callback != null) {
                callback (answered);
            }
        });
    }
}
