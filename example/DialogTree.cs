// The engine's part: the dialog's object tree as its prefab holds it, with the dialog's and the
// garage's public fields set as the prefab sets them.
using UnityEngine;
using UnityEngine.UI;

public static class DialogTree {

    /// <summary>Builds the tree under a root that carries GarageScene, and returns the dialog.</summary>
    public static EventRacingDlg build () {
        // The root carries GarageScene, so the dialog's transform.root leads back to the garage;
        // Program finds it that way to call Start.
        GameObject root = new GameObject ("GarageScene");
        GarageScene garage = root.AddComponent<GarageScene> ();
        EventRacingDlg dlg = node (root.transform, "EventRacingDlg").gameObject.AddComponent<EventRacingDlg> ();
        Transform t = dlg.transform;
        garage.eventRacingDlg = dlg;
        // One badge for each CarRange value, read by index (int)carRangeId in
        // GarageScene.updateCurCar. The enum runs from None to A, so this makes five slots,
        // indexed 0 to 4.
        garage.carRangeSprites = new Sprite[System.Enum.GetValues (typeof (XGameConfigs.CarRange)).Length];
        for (int i = 0; i < garage.carRangeSprites.Length; i++) {
            // Blank placeholder badges; the art is not part of this project.
            garage.carRangeSprites [i] = new Sprite { name = ((XGameConfigs.CarRange)i).ToString () };
        }

        dlg.racingListPanel = node (t, "List");
        // Makes Event01 to Event03. node reuses the "Content" made for the first item, so all
        // three share one parent.
        for (int i = 1; i <= 3; i++) {
            Transform item = node (dlg.racingListPanel, "Content/Event0" + i);
            // The item's own RawImage holds the event's image, and its four Text children hold the
            // item's texts.
            item.gameObject.AddComponent<RawImage> ();
            foreach (string path in new[] { "Header/Name", "Header/Class", "Bottom/TextTime", "Bottom/Text" }) {
                add<Text> (item, path);
            }
        }
        dlg.racingPanel1 = dlg.racingListPanel.Find ("Content/Event01");
        dlg.racingPanel2 = dlg.racingListPanel.Find ("Content/Event02");
        dlg.racingPanel3 = dlg.racingListPanel.Find ("Content/Event03");

        // The detail page holds the race and leaderboard buttons, five reward panels, the car
        // arrows, the lock and title, and an About panel.
        Transform detail = dlg.racingDetailPanel = node (t, "Detail");
        // Btn-Racing gets its Button first; the next two paths then add Text objects under that
        // same node.
        add<Button> (detail, "Btn-Racing");
        add<Text> (detail, "Btn-Racing/Text");
        add<Text> (detail, "Btn-Racing/TextNeedLevel");
        // Btn-Leaderboard is made on the way to its texts and carries no component of its own.
        add<Text> (detail, "Btn-Leaderboard/Bottom/TextTime");
        add<Text> (detail, "Btn-Leaderboard/Bottom/Text");
        dlg.firstPosRewardPanel = rewardPanel (detail, "FirstPos");
        dlg.finishRewardPanel = rewardPanel (detail, "Finish");
        dlg.top10RewardPanel = rewardPanel (detail, "Top10");
        dlg.top50RewardPanel = rewardPanel (detail, "Top50");
        dlg.top100RewardPanel = rewardPanel (detail, "Top100");
        dlg.leftArrow = node (detail, "Btn-ArrowL");
        dlg.rightArrow = node (detail, "Btn-ArrowR");
        dlg.carLock = node (detail, "Lock");
        dlg.carNameText = add<Text> (detail, "CarTitle/CarName");
        dlg.carRangeImg = add<Image> (detail, "CarTitle/CarRange");
        // Btn-About, the About panel's close button and Button-Claim get no component. Program
        // clicks them by path and passes their GameObject to commonClick.
        node (detail, "Btn-About");
        dlg.rewardAboutPanel = node (detail, "About");
        // The name must match the path Program clicks, "Detail/About/Btn-Colse", letter for
        // letter.
        node (dlg.rewardAboutPanel, "Btn-Colse");

        Transform reward = dlg.racingRewardPanel = node (t, "Reward");
        dlg.rewardGoldText = add<Text> (reward, "GoldText");
        dlg.rewardDiamondText = add<Text> (reward, "DiamondText");
        dlg.rewardEventTitle = add<Text> (reward, "Title");
        dlg.rewardEventImg = add<RawImage> (reward, "EventImg");
        node (reward, "Button-Claim");
        return dlg;
    }

    /// <summary>An event as the game receives it, with a fixed set of rewards.</summary>
    public static XGameConfigs.Match match (string name, string lastTag, string newTag, string imgUrl, System.DateTime start, System.DateTime finish, int needCarIdx, XGameConfigs.CarRange needCarRange) {
        // Both rounds share the image. The last round's scene name is the new one's with " (last
        // round)" added.
        XGameConfigs.Match match = new XGameConfigs.Match {
            lastShowSceneName = name + " (last round)", newShowSceneName = name, lastRankTag = lastTag, newRankTag = newTag,
            lastMatchImgUrl = imgUrl, newMatchImgUrl = imgUrl, startTime = start, finishTime = finish,
            needCarIdx = needCarIdx, needCarRange = needCarRange
        };
        // EventReward is a class, so r is the match's own object, and the lines below set the
        // match's rewards.
        XGameConfigs.EventReward r = match.newReward;
        r.firstPosReward.gold = 300; r.firstPosReward.diamond = 3;
        r.finishReward.gold = 100; r.finishReward.diamond = 1;
        // LocalDB.updateLastRankData pays top10 for ranks 1 to 10, top50 for 11 to 50 and top100
        // for 51 to 100; any other rank earns nothing.
        r.top10Reward.gold = 500; r.top10Reward.diamond = 5;
        r.top50Reward.gold = 250; r.top50Reward.diamond = 2;
        r.top100Reward.gold = 120; r.top100Reward.diamond = 1;
        return match;
    }

    /// <summary>
    /// Each panel gets a "Get" child with no component, plus the InfoText, GoldText and DiamondText
    /// that Program's printDetail reads.
    /// </summary>
    private static Transform rewardPanel (Transform parent, string name) {
        Transform panel = node (parent, name);
        node (panel, "Get");
        foreach (string text in new[] { "InfoText", "GoldText", "DiamondText" }) {
            add<Text> (panel, text);
        }
        return panel;
    }

    private static T add<T> (Transform parent, string path) where T : Component, new() {
        return node (parent, path).gameObject.AddComponent<T> ();
    }

    /// <summary>The child at path, made where it is missing.</summary>
    private static Transform node (Transform parent, string path) {
        // Walks the path one name at a time and makes each missing step, so calls whose paths
        // share a prefix share those nodes.
        foreach (string name in path.Split ('/')) {
            Transform child = parent.Find (name);
            if (child == null) {
                child = new GameObject (name).transform;
                // Setting parent adds the child to its parent's list, which later Find calls
                // search.
                child.parent = parent;
            }
            parent = child;
        }
        return parent;
    }
}
