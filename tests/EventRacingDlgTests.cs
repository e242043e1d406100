/*
 * Checks a racing-events dialog by driving its clicks and reading back labels, visibility and
 * saved values. Each test resets static game state in the constructor, then calls open, which
 * writes a leaderboard file of "tag,name" rows, registers the events, builds the dialog tree and
 * sends the show message. Helpers then find child objects by path to click them or read them.
 * Tests run one at a time because they share static state.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class EventRacingDlgTests {

    /// <summary>
    /// Read once for the whole class. Every event's start and finish are offsets in days from this
    /// instant.
    /// </summary>
    private static readonly DateTime now = DateTime.UtcNow;
    /// <summary>
    /// Set by open, so each test must call open before any helper that uses it.
    /// </summary>
    private EventRacingDlg dlg;

    public EventRacingDlgTests () {
        // Lets the last test's throttles run out, then starts on a new save.
        Time.Advance (30f);
        // Clears saved progress, such as claimed rewards and currency, so no test sees another's
        // results.
        PlayerPrefs.DeleteAll ();
        XGlobal.eventsMatchList.Clear ();
        EventRacingDlg.curEventRankTag = null;
        LocalDB.playerChangedName = "Kestrel";
        LocalDB.curCarIdx = 4;
    }

    /// <summary>Builds the dialog over the events and board, and opens it as the game does.</summary>
    private void open (string board, params XGameConfigs.Match[] events) {
        // Each line of the board is a tag and a driver name; a driver's place is the order of its
        // rows within that tag.
        string path = Path.GetTempFileName ();
        File.WriteAllText (path, board);
        Environment.SetEnvironmentVariable ("LEADERBOARD_FILE", path);
        XGlobal.eventsMatchList.AddRange (events);
        dlg = DialogTree.build ();
        // The scene's Start is run by hand before the show message is sent.
        dlg.transform.root.GetComponent<GarageScene> ().Start ();
        MsgFacade.sendMsg (MsgFacade.MsgType.ShowEventRacingDlg);
    }

    /// <summary>
    /// Negative offsets put a date in the past. A needCarIdx of -1 and CarRange.None leave the car
    /// rule open, and lastTag names the previous round's tag on the board.
    /// </summary>
    private static XGameConfigs.Match match (string tag, double startDays, double finishDays, int needCarIdx = -1, XGameConfigs.CarRange range = XGameConfigs.CarRange.None, string lastTag = null) {
        return DialogTree.match (tag + " race", lastTag, tag, null, now.AddDays (startDays), now.AddDays (finishDays), needCarIdx, range);
    }

    private void click (string path) {
        dlg.commonClick (dlg.transform.Find (path).gameObject);
    }

    private string text (string path) {
        return dlg.transform.Find (path).GetComponent<Text> ().text;
    }

    private bool shown (string path) {
        // Checks only the object's own active flag, not its parents'.
        return dlg.transform.Find (path).gameObject.activeSelf;
    }

    [Fact]
    public void listShowsEachEventsNameClassTimeAndPosition () {
        // 2.2504 days left is 2 days plus about 6.01 hours, which is shown as "2d 6h 0m".
        XGameConfigs.Match running = match ("run", -1, 2.2504);
        running.newMatchImgUrl = Path.GetTempFileName ();
        File.WriteAllText (running.newMatchImgUrl, "image");
        running.needCarRange = XGameConfigs.CarRange.B;
        // Kestrel has a row for the running event, yet "UNRANKED" is expected there. The finished
        // event shows POS.2 because Kestrel's row comes after Osprey's.
        open ("run,Kestrel\nend,Osprey\nend,Kestrel\n", running, match ("end", -7, -0.1, 6), match ("soon", 1, 5));

        Assert.Equal ("Kestrel", LocalDB.getDriverName ());
        Assert.Equal (new[] { "run race", "\"B\" LEVEL", "2d 6h 0m", "UNRANKED" }, slot (1));
        Assert.Equal (new[] { "end race", "Phantom", "0d 0h 0m", "POS.2" }, slot (2));
        Assert.Equal (new[] { "soon race", "ANY CAR", "0d 0h 0m", "UNRANKED" }, slot (3));
        Assert.NotNull (dlg.racingListPanel.Find ("Content/Event01").GetComponent<RawImage> ().texture);
    }

    private string[] slot (int i) {
        string item = "List/Content/Event0" + i + "/";
        return new[] { text (item + "Header/Name"), text (item + "Header/Class"), text (item + "Bottom/TextTime"), text (item + "Bottom/Text") };
    }

    [Fact]
    public void detailShowsRewardsAndTheCarsEachRuleAllows () {
        // The first event ended and needs car 6, the other two are open and limited to levels B
        // and A.
        open ("", match ("one", -7, -1, 6), match ("b", -1, 1, -1, XGameConfigs.CarRange.B), match ("a", -1, 1, -1, XGameConfigs.CarRange.A));

        click ("List/Content/Event01");
        Assert.Equal ("500", text ("Detail/Top10/GoldText"));
        Assert.Equal ("3", text ("Detail/FirstPos/DiamondText"));
        Assert.Equal ("Finish the race.", text ("Detail/Finish/InfoText"));
        Assert.False (shown ("Detail/Top10/Get"));
        Assert.Equal ("0d 0h 0m", text ("Detail/Btn-Leaderboard/Bottom/TextTime"));
        Assert.False (dlg.transform.Find ("Detail/Btn-Racing").GetComponent<Button> ().interactable);
        Assert.Equal ("Phantom\nNEEDED", text ("Detail/Btn-Racing/TextNeedLevel"));
        Assert.True (shown ("Detail/Lock"));

        click ("List/Content/Event02");
        Assert.True (dlg.transform.Find ("Detail/Btn-Racing").GetComponent<Button> ().interactable);
        Assert.True (shown ("Detail/Btn-Racing/Text"));
        Assert.Equal ("Storm", dlg.carNameText.text);

        click ("List/Content/Event03");
        Assert.Equal ("\"A\" LEVEL\nCAR NEEDED", text ("Detail/Btn-Racing/TextNeedLevel"));
        Assert.False (shown ("Detail/Btn-Racing/Text"));
    }

    [Fact]
    public void arrowsWalkTheLevelsCarsToEachEnd () {
        open ("", match ("b", -1, 1, -1, XGameConfigs.CarRange.B));
        click ("List/Content/Event01");
        Assert.True (shown ("Detail/Btn-ArrowL") && shown ("Detail/Btn-ArrowR"));

        // This click comes with no wait and Storm is still expected. Each later arrow click waits
        // 0.6 s of game time first.
        click ("Detail/Btn-ArrowR");
        Assert.Equal ("Storm", dlg.carNameText.text);
        Time.Advance (0.6f);
        click ("Detail/Btn-ArrowR");
        Assert.Equal ("Raptor", dlg.carNameText.text);
        Assert.Equal ("B", dlg.carRangeImg.sprite.name);
        Assert.True (shown ("Detail/Lock"));
        // Raptor is locked and is the last B car, so the right arrow hides. Two steps left reach
        // Bolt, the first one.
        Assert.False (shown ("Detail/Btn-ArrowR"));

        Time.Advance (0.6f);
        click ("Detail/Btn-ArrowL");
        Assert.False (shown ("Detail/Lock"));
        Time.Advance (0.6f);
        click ("Detail/Btn-ArrowL");
        Assert.Equal ("Bolt", dlg.carNameText.text);
        Assert.False (shown ("Detail/Btn-ArrowL"));
        Assert.True (shown ("Detail/Btn-ArrowR"));
        // Browsing moves the garage's shown car to 3 but keeps the selected car at 4.
        Assert.Equal (3, dlg.transform.root.GetComponent<GarageScene> ().curShowCarIdx);
        Assert.Equal (4, LocalDB.curCarIdx);
    }

    [Fact]
    public void rankedRewardIsShownAndClaimedOnce () {
        // Kestrel is third of three rows for an event that has ended, so its reward panel appears
        // on open.
        open ("end,Osprey\nend,Osprey2\nend,Kestrel\n", match ("end", -7, -0.1));
        int updates = 0;
        MsgFacade.listen (MsgFacade.MsgType.UpdateNums, delegate { updates++; });
        Assert.True (shown ("Reward"));
        Assert.Equal ("end race", dlg.rewardEventTitle.text);
        Assert.Equal ("500", dlg.rewardGoldText.text);

        click ("Reward/Button-Claim");
        // The second claim adds nothing, and the update message fires only once.
        click ("Reward/Button-Claim");
        Assert.Equal (new[] { 500, 5, 1 }, new[] { LocalDB.gold, LocalDB.diamond, updates });
        Assert.False (shown ("Reward"));

        click ("List/Content/Event01");
        Assert.Equal ("Achieved!", text ("Detail/Top10/InfoText"));
        Assert.True (shown ("Detail/Top10/Get"));
    }

    [Theory]
    [InlineData (30, "250")]
    [InlineData (75, "120")]
    [InlineData (0, null)]
    public void lastRoundsRankEarnsItsBandsReward (int rank, string gold) {
        string board = "";
        // Adds rank - 1 rows for other drivers so that Kestrel's row lands at place rank. For
        // example, 30 gives 29 rows, then Kestrel. A rank of 0 leaves Kestrel off the board, so no
        // reward is expected.
        for (int i = 1; i < rank; i++) {
            board += "old,Driver" + i + "\n";
        }
        open (rank > 0 ? board + "old,Kestrel\n" : board, match ("new", -1, 1, lastTag: "old"));
        Assert.Equal (gold != null, shown ("Reward"));
        if (gold != null) {
            Assert.Equal (gold, dlg.rewardGoldText.text);
            Assert.Equal ("new race (last round)", dlg.rewardEventTitle.text);
        }
    }

    [Fact]
    public void otherButtonsOpenTheirPanelsAndClose () {
        open ("", match ("b", -1, 1));
        bool rankAsked = false;
        MsgFacade.listen (MsgFacade.MsgType.ShowRankDlg, delegate { rankAsked = true; });
        click ("List/Content/Event01");
        click ("Detail/Btn-About");
        Assert.True (shown ("Detail/About"));
        click ("Detail/About/Btn-Colse");
        Assert.False (shown ("Detail/About"));
        click ("Detail/Btn-Leaderboard");
        Assert.True (rankAsked);

        // With no reward pending, claiming adds no gold and leaves the list shown.
        click ("Reward/Button-Claim");
        Assert.True (shown ("List"));
        Assert.Equal (0, LocalDB.gold);
        dlg.onBack ();
        Assert.False (dlg.gameObject.activeSelf);
    }
}
