using System.Collections.Generic;

/// <summary>
/// The game's data: its cars, and the form of an event and its rewards.
/// </summary>
public class XGameConfigs {

    public enum CarRange {
        None,
        D,
        C,
        B,
        A
    }

    public class Car {
        public string name;
        public CarRange carRangeId;

        public Car (string name, CarRange carRangeId) {
            this.name = name;
            this.carRangeId = carRangeId;
        }
    }

    public class Reward {
        public int gold;
        public int diamond;
    }

    public class EventReward {
        public Reward firstPosReward = new Reward ();
        public Reward finishReward = new Reward ();
        public Reward top10Reward = new Reward ();
        public Reward top50Reward = new Reward ();
        public Reward top100Reward = new Reward ();
    }

    /// <summary>
    /// One event: its current round (new*) and the round before it (last*).
    /// </summary>
    public class Match {
        public string lastRankTag;
        public string newRankTag;
        public System.DateTime startTime;
        public System.DateTime finishTime;
        public string newMatchImgUrl;
        public string lastMatchImgUrl;
        public string newShowSceneName;
        public string lastShowSceneName;
        // -1: no one car is needed.
        public int needCarIdx = -1;
        public CarRange needCarRange;
        // 0: unranked.
        public int myNewRank;
        public EventReward newReward = new EventReward ();
    }

    public static readonly XGameConfigs instance = new XGameConfigs ();

    public List<Car> cars = new List<Car> {
        new Car ("Hornet", CarRange.D),
        new Car ("Falcon", CarRange.C),
        new Car ("Viper", CarRange.C),
        new Car ("Bolt", CarRange.B),
        new Car ("Storm", CarRange.B),
        new Car ("Raptor", CarRange.B),
        new Car ("Phantom", CarRange.A)
    };
}
