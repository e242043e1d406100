// The example start. It plays the engine's part (the dialog's tree, Start, clicks, time passing),
// gives the input (three events made relative to now, the player's name, the board file for the
// leaderboard server's stand-in) and prints what the dialog shows.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class Program {

    /// <summary>
    /// Set once in Main by DialogTree.build; click and the print helpers all read it.
    /// </summary>
    private static EventRacingDlg dlg;

    public static void Main () {
        string dir = AppContext.BaseDirectory;
        if (string.IsNullOrEmpty (Environment.GetEnvironmentVariable ("LEADERBOARD_FILE"))) {
            Environment.SetEnvironmentVariable ("LEADERBOARD_FILE", Path.Combine (dir, "board.csv"));
        }
        // AsyncImageDownload reads any path that does not start with http as a local file. If
        // event.png is missing, the images print as "none".
        string img = Path.Combine (dir, "event.png");
        // Times are relative to now: Harbour Sprint runs from a day ago to 2d 5h 30m ahead, Desert
        // Run ended an hour ago, and City Loop runs six more days.
        DateTime now = DateTime.UtcNow;
        // Only Harbour Sprint has a last round's tag. It needs no one car (-1), but a car of range
        // B.
        XGlobal.eventsMatchList.Add (DialogTree.match ("Harbour Sprint", "harbour-1", "harbour-2", img, now.AddDays (-1), now.AddDays (2).AddHours (5).AddMinutes (30), -1, XGameConfigs.CarRange.B));
        // Desert Run needs car index 6, Phantom.
        XGlobal.eventsMatchList.Add (DialogTree.match ("Desert Run", null, "desert-7", img, now.AddDays (-7), now.AddHours (-1), 6, XGameConfigs.CarRange.None));
        XGlobal.eventsMatchList.Add (DialogTree.match ("City Loop", null, "city-3", img, now.AddHours (-2), now.AddDays (6), -1, XGameConfigs.CarRange.None));
        LocalDB.playerChangedName = "Kestrel";
        // Storm is index 4 in XGameConfigs.cars; an unknown name would give -1.
        LocalDB.curCarIdx = XGlobal.instance.getCarIdxByName ("Storm");

        dlg = DialogTree.build ();
        // Start is called by hand here. The messages below reach the dialog only after Start has
        // registered its listeners.
        dlg.transform.root.GetComponent<GarageScene> ().Start ();
        // Stands in for the rank dialog. MsgFacade keeps one listener per type, so this is the
        // only listener for ShowRankDlg.
        MsgFacade.listen (MsgFacade.MsgType.ShowRankDlg, delegate {
            Console.WriteLine ("(ShowRankDlg sent to the rank dialog)");
        });

        Console.WriteLine ("== The game opens the dialog");
        MsgFacade.sendMsg (MsgFacade.MsgType.ShowEventRacingDlg);
        Console.WriteLine ("driver name: " + LocalDB.getDriverName ());
        printList ();
        printReward ();

        Console.WriteLine ("== Claim, twice");
        // The save is printed after each claim, so the second click's effect can be compared with
        // the first's.
        click ("Reward/Button-Claim");
        Console.WriteLine ("save: gold " + LocalDB.gold + ", diamonds " + LocalDB.diamond);
        click ("Reward/Button-Claim");
        Console.WriteLine ("save: gold " + LocalDB.gold + ", diamonds " + LocalDB.diamond);
        printReward ();

        for (int i = 1; i <= 3; i++) {
            Console.WriteLine ("== The list again, and Event0" + i + "'s detail");
            // The garage's listener also refreshes the list and the reward panel before each item
            // is clicked.
            MsgFacade.sendMsg (MsgFacade.MsgType.ShowEventRacingDlg);
            click ("List/Content/Event0" + i);
            printDetail ();
        }

        Console.WriteLine ("== Event03's cars, then Event01's");
        // Time moves only through Advance, which also runs any delayed actions that have come due.
        Time.Advance (0.6f);
        click ("Detail/Btn-ArrowL");
        printCar ();
        MsgFacade.sendMsg (MsgFacade.MsgType.ShowEventRacingDlg);
        click ("List/Content/Event01");
        printCar ();
        foreach (string arrow in new[] { "Btn-ArrowR", "Btn-ArrowL", "Btn-ArrowL" }) {
            Console.Write ("0.6 s on, " + arrow + ": ");
            Time.Advance (0.6f);
            click ("Detail/" + arrow);
            printCar ();
        }
        // No time passes before this click, unlike the three before it.
        Console.Write ("at once, Btn-ArrowR: ");
        click ("Detail/Btn-ArrowR");
        printCar ();
        // GarageScene.updateCurCar changes LocalDB.curCarIdx only when asked to save, so this
        // shows whether browsing changed it.
        Console.WriteLine ("current car kept: " + XGlobal.instance.getCarNameByIdx (LocalDB.curCarIdx));

        Console.WriteLine ("== The other buttons");
        click ("Detail/Btn-About");
        Console.WriteLine ("about shown: " + dlg.rewardAboutPanel.gameObject.activeSelf);
        click ("Detail/About/Btn-Colse");
        Console.WriteLine ("about shown: " + dlg.rewardAboutPanel.gameObject.activeSelf);
        click ("Detail/Btn-Leaderboard");
        dlg.onBack ();
        Console.WriteLine ("dialog shown: " + dlg.gameObject.activeSelf);
    }

    private static void click (string path) {
        // With an unknown path, Find returns null and this line throws.
        dlg.commonClick (dlg.transform.Find (path).gameObject);
    }

    private static string text (Transform parent, string path) {
        return parent.Find (path).GetComponent<Text> ().text;
    }

    /// <summary>
    /// AsyncImageDownload names a loaded texture after its url, so this prints the file name. A
    /// failed load leaves null.
    /// </summary>
    private static string image (Texture tex) {
        return tex == null ? "none" : Path.GetFileName (tex.name);
    }

    private static void printList () {
        Console.WriteLine ("list shown: " + dlg.racingListPanel.gameObject.activeSelf);
        for (int i = 1; i <= 3; i++) {
            Transform item = dlg.racingListPanel.Find ("Content/Event0" + i);
            Console.WriteLine ("Event0" + i + ": " + text (item, "Header/Name") + " | " + text (item, "Header/Class") + " | "
                + text (item, "Bottom/TextTime") + " | " + text (item, "Bottom/Text") + " | image " + image (item.GetComponent<RawImage> ().texture));
        }
    }

    private static void printReward () {
        if (!dlg.racingRewardPanel.gameObject.activeSelf) {
            Console.WriteLine ("reward panel: hidden");
            return;
        }
        Console.WriteLine ("reward panel: " + dlg.rewardEventTitle.text + ", gold " + dlg.rewardGoldText.text
            + ", diamonds " + dlg.rewardDiamondText.text + ", image " + image (dlg.rewardEventImg.texture));
    }

    private static void printDetail () {
        Transform detail = dlg.racingDetailPanel;
        // "[Get]" marks a panel whose Get child is active.
        foreach (Transform panel in new[] { dlg.firstPosRewardPanel, dlg.finishRewardPanel, dlg.top10RewardPanel, dlg.top50RewardPanel, dlg.top100RewardPanel }) {
            Console.WriteLine ("  " + panel.gameObject.name + ": gold " + text (panel, "GoldText") + ", diamonds " + text (panel, "DiamondText")
                + ", " + text (panel, "InfoText") + (panel.Find ("Get").gameObject.activeSelf ? " [Get]" : ""));
        }
        Transform racing = detail.Find ("Btn-Racing");
        Console.WriteLine ("  time left " + text (detail, "Btn-Leaderboard/Bottom/TextTime") + ", " + text (detail, "Btn-Leaderboard/Bottom/Text")
            + ", Btn-Racing " + (racing.GetComponent<Button> ().interactable ? "enabled" : "disabled"));
        // Shows "Text" when that child is active; otherwise it shows TextNeedLevel's lines joined
        // by " / ".
        Console.WriteLine ("  Btn-Racing shows: " + (racing.Find ("Text").gameObject.activeSelf ? "Text" : text (racing, "TextNeedLevel").Replace ("\n", " / ")));
        Console.Write ("  car: ");
        printCar ();
    }

    private static void printCar () {
        // The badge's name is the CarRange name DialogTree gave it. The arrows print as < and >
        // when they are shown.
        Console.WriteLine (dlg.carNameText.text + " [" + dlg.carRangeImg.sprite.name + "]"
            + (dlg.carLock.gameObject.activeSelf ? " locked" : "")
            + (dlg.leftArrow.gameObject.activeSelf ? " <" : "") + (dlg.rightArrow.gameObject.activeSelf ? " >" : ""));
    }
}
