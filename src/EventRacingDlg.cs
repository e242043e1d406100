/*
 * A popup for timed racing events with three views: a list of events, a detail screen for one
 * event, and a reward screen. showEventList fills the list rows from XGlobal.eventsMatchList. It
 * refreshes the server time at most once per 30 seconds and starts leaderboard fetches, one at a
 * time, guarded by the shared gettingReward flag. showEventDetail fills the reward tiers, the
 * countdown and the race button, builds curSelectCarList and hands a position in it to updateCar,
 * which previews that car in the garage; the arrow buttons step through the same list.
 * showEventReward totals the stored rewards for the static curEventRankTag, and acceptReward
 * credits them, clears the tag and sends a message to show the dialog again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EventRacingDlg : BasePopupUI {

    /// <summary>
    /// Totals and display data for the reward screen of one rank tag. showEventReward fills it and
    /// reuses the same instance until acceptReward sets it to null.
    /// </summary>
    public class EventReward{
        public string rankTag;
        public int rewardGold;
        public int rewardDiamond;
        public string eventImgUrl;
        public string eventName;
    }

    /// <summary>
    /// racingListPanel, racingDetailPanel and racingRewardPanel are the three views; showEventList
    /// and showEventDetail each turn one of them on and the other two off.
    /// </summary>
    public Transform racingListPanel;

    public Transform racingDetailPanel;

    public Transform racingRewardPanel;

    public Transform racingPanel1;

    public Transform racingPanel2;

    public Transform racingPanel3;

    /// <summary>
    /// Each tier panel must have children named "Get", "InfoText", "GoldText" and "DiamondText",
    /// which showEventDetail looks up by name.
    /// </summary>
    public Transform firstPosRewardPanel;

    public Transform finishRewardPanel;

    public Transform top10RewardPanel;
    public Transform top50RewardPanel;
    public Transform top100RewardPanel;

    public Transform rewardAboutPanel;

    public Text rewardGoldText;

    public Text rewardDiamondText;

    public RawImage rewardEventImg;

    public Text rewardEventTitle;

    public Image carRangeImg;
    public Text carNameText;

    public Transform leftArrow;

    public Transform rightArrow;

    public Transform carLock;

    /// <summary>
    /// Allows only one leaderboard fetch at a time. It is cleared by the fetch callback or by a
    /// 5-second timer, whichever comes first, and showEventReward also resets it.
    /// </summary>
    private bool gettingReward;
    /// <summary>
    /// Position in curSelectCarList used by the arrow buttons. showEventDetail first sets it to
    /// LocalDB.curCarIdx and then, when the event exists, replaces it with a list position.
    /// </summary>
    private int curCarListIdx;
    private EventReward curEventReward;
    /// <summary>
    /// Debounce flag: while it is set, updateCar ignores calls, for 0.5 seconds after each accepted
    /// call.
    /// </summary>
    private bool carChanging;
    /// <summary>
    /// Static, so it is shared by every instance of the dialog; it limits server-time requests to
    /// one per 30 seconds.
    /// </summary>
    private static bool canSyncServerTime = true;
    /// <summary>
    /// Rank tag whose rewards the reward screen shows; acceptReward sets it to null once the reward
    /// is handled.
    /// </summary>
    public static string curEventRankTag;
    /// <summary>
    /// Cars the player can pick for the current event. In the no-restriction case it is the same
    /// list object as XGameConfigs.instance.cars, not a copy.
    /// </summary>
    private List<XGameConfigs.Car> curSelectCarList;
    /// <summary>
    /// Found on the root transform on first use by updateCar and cached from then on.
    /// </summary>
    private GarageScene garage;

    /// <summary>
    /// Clears the car-change debounce so a timer still pending from an earlier showing cannot
    /// swallow the first updateCar call.
    /// </summary>
    public override void show(System.Action showCompleteEvent = null, object data = null) {
        base.show(showCompleteEvent, data);
        carChanging = false;
    }

    /// <summary>
    /// Fills the list rows. The network callbacks update LocalDB asynchronously, so this pass shows
    /// whatever rank data is already stored.
    /// </summary>
    public void showEventList(){
        racingListPanel.gameObject.SetActive(true);
        racingDetailPanel.gameObject.SetActive(false);
        racingRewardPanel.gameObject.SetActive(false);

        // When the stored driver name equals the literal "NoneYsk", submits
        // LocalDB.playerChangedName.
        if (LocalDB.getDriverName ().Equals ("NoneYsk")) {
            XGlobal.instance.submitDriverName (LocalDB.playerChangedName,null,true);
        }

        // Nothing below runs when there are no events, not even the server-time sync.
        if (XGlobal.eventsMatchList.Count > 0) {
            // The flag is cleared before the request and reopened by a 30-second timer whether or
            // not a reply arrives, so a lost reply blocks syncing for at most 30 seconds.
            if (canSyncServerTime) {
                canSyncServerTime = false;
                DelayInvoke.delayDo (delegate {
                    canSyncServerTime = true;
                }, 30f);
                IvyCloudNew.Instance.RequestServerSecTime (delegate (string dataStr) {
                    if (!string.IsNullOrEmpty (dataStr)) {
                        // The reply is parsed as whole seconds; an empty reply leaves the stored
                        // server time unchanged.
                        LocalDB.updateServerTime (long.Parse (dataStr));
                    }
                });
            }

            Transform itemChild = null;
            Transform child = null;
            Text numText = null;
            for (int i = 0, max = XGlobal.eventsMatchList.Count; i < max; i++) {
                // Row names are built as "Event0" plus i+1, e.g. i=0 gives "Event01" and i=2 gives
                // "Event03". Rows not found in the hierarchy are skipped by the null check.
                itemChild = racingListPanel.Find ("Content/Event0" + (i + 1));
                XGameConfigs.Match match = XGlobal.eventsMatchList [i];
                if (itemChild != null && match != null) {
                    // Copied so each callback captures this iteration's index, not the loop
                    // variable.
                    int idx = i;
                    // Fetches one entry, from position 0, for the previous tag. Because
                    // gettingReward is set at once, at most one fetch starts per pass, and later
                    // rows skip both fetches.
                    if (!gettingReward && !string.IsNullOrEmpty (match.lastRankTag) && LocalDB.getEventWeakRewardState (match.lastRankTag)) {
                        gettingReward = true;
                        // Safety timer: if the callback never fires, the flag is reopened after 5
                        // seconds.
                        StartCoroutine (DelayInvoke.start (delegate {
                            gettingReward = false;
                        }, 5));
                        IvyCloudNew.Instance.RequestLeaderBoardsData (match.lastRankTag, 0, 1, delegate (string dataStr) {
                            gettingReward = false;
                            if (!string.IsNullOrEmpty (dataStr)) {
                                LocalDB.updateLastRankData (XGlobal.RankType.Global, idx, match.lastRankTag, dataStr);
                            }
                        });
                    }
                    long st = XUtils.Tools.convertDateTimeToSecond (match.startTime);
                    // The detail countdown reads the same server time, so the list and the detail
                    // screen show the same remaining time.
                    long sn = LocalDB.serverTime;
                    long en = XUtils.Tools.convertDateTimeToSecond (match.finishTime);
                    // Start a new-tag leaderboard fetch only when the event has already both
                    // started and finished by the server time, and only if no other fetch
                    // is in flight. The fetch asks for up to 99 entries, unlike the single-entry
                    // fetch for the previous tag.
                    if (!gettingReward && LocalDB.getEventWeakRewardState (match.newRankTag) && en < sn && st < sn) {
                        gettingReward = true;
                        StartCoroutine (DelayInvoke.start (delegate {
                            gettingReward = false;
                        }, 5));
                        IvyCloudNew.Instance.RequestLeaderBoardsData (match.newRankTag, 0, 99, delegate (string dataStr) {
                            gettingReward = false;
                            if (!string.IsNullOrEmpty (dataStr)) {
                                LocalDB.updateCurRankData (XGlobal.RankType.Global, idx, match.newRankTag, dataStr, true);
                            }
                        });
                    }

                    // The image is requested at 128 by 128 and assigned only when a texture
                    // arrives, so a failed download keeps the old image.
                    RawImage img = itemChild.GetComponent<RawImage> ();
                    if (img != null) {
                        AsyncImageDownload.Instance.downloadImage (match.newMatchImgUrl, delegate (string url, Texture tex) {
                            if (tex != null) {
                                img.texture = tex;
                            }
                        }, 128, 128);
                    }

                    child = itemChild.Find ("Header/Name");
                    if (child != null) {
                        numText = child.GetComponent<Text> ();
                        if (numText != null) {
                            numText.text = match.newShowSceneName;
                        }
                    }

                    // needCarIdx below 0 means no specific car is required. A range of None then
                    // shows "ANY CAR"; any other range shows the enum name in quotes followed by
                    // LEVEL.
                    child = itemChild.Find ("Header/Class");
                    if (child != null) {
                        numText = child.GetComponent<Text> ();
                        if (numText != null) {
                            if (match.needCarIdx < 0) {
                                if (match.needCarRange == XGameConfigs.CarRange.None) {
                                    numText.text = "ANY CAR";
                                } else {
                                    numText.text = "\"" + match.needCarRange + "\" LEVEL";
                                }
                            } else {
                                numText.text = XGlobal.instance.getCarNameByIdx (match.needCarIdx);
                            }
                        }
                    }
                    child = itemChild.Find ("Bottom/TextTime");
                    if (child != null) {
                        numText = child.GetComponent<Text> ();
                        if (numText != null) {
                            // The current time is estimated as the stored server time plus whole
                            // seconds since the level loaded. Example: st=1000, sn=900, 50 s
                            // elapsed gives 950, which is below st, so "0d 0h 0m" is shown; with
                            // st=800 and en=5000, the remaining 5000-900-50=4050 seconds are
                            // formatted.
                            if (st > sn + (int)Time.timeSinceLevelLoad || en < sn + (int)Time.timeSinceLevelLoad) {
                                numText.text = "0d 0h 0m";
                            } else {
                                numText.text = XUtils.Tools.convertSecondToDHMTime (en - sn - (int)Time.timeSinceLevelLoad);
                            }
                        }
                    }
                    child = itemChild.Find ("Bottom/Text");
                    if (child != null) {
                        numText = child.GetComponent<Text> ();
                        if (numText != null) {
                            // Only a positive rank is shown as "POS.n"; zero or a negative rank
                            // shows "UNRANKED".
                            if (match.myNewRank > 0) {
                                numText.text = "POS." + match.myNewRank;
                            } else {
                                numText.text = "UNRANKED";
                            }
                        }
                    }
                }

            }
        }
    }

    /// <summary>
    /// Negative indexes return with no change. An index past the end of the list still switches
    /// panels and sets the reward flags with an empty rankTag, but skips everything that needs the
    /// match.
    /// </summary>
    public void showEventDetail(int idx){
        if (idx < 0) {
            return;
        }
        curCarListIdx = LocalDB.curCarIdx;
        rewardAboutPanel.gameObject.SetActive (false);
        racingListPanel.gameObject.SetActive(false);
        racingDetailPanel.gameObject.SetActive(true);
        racingRewardPanel.gameObject.SetActive(false);

        leftArrow.gameObject.SetActive (false);
        rightArrow.gameObject.SetActive (false);
        carLock.gameObject.SetActive (false);

        string rankTag = string.Empty;
        if (idx < XGlobal.eventsMatchList.Count) {
            rankTag = XGlobal.eventsMatchList [idx].newRankTag;
        }
        // A true state means the reward is not yet earned, so "Get" is hidden and the goal text is
        // shown; a false state shows "Get" and "Achieved!".
        firstPosRewardPanel.Find ("Get").gameObject.SetActive (!LocalDB.getEvent1stRewardState (rankTag));
        finishRewardPanel.Find ("Get").gameObject.SetActive (!LocalDB.getEventFinishRewardState (rankTag));
        // Weekly tiers are ranks 1-10, 11-50 and 51-100, e.g. rank 37 selects top 50. Rank 0 or
        // below, or above 100, selects no tier, and "Get" appears only when the weak-reward state
        // is false.
        int weakRank = LocalDB.getEventWeakRank (rankTag);
        bool canGetWeakReward = LocalDB.getEventWeakRewardState (rankTag);
        top10RewardPanel.Find ("Get").gameObject.SetActive (weakRank <= 10 && weakRank > 0 && !canGetWeakReward);
        top50RewardPanel.Find ("Get").gameObject.SetActive (weakRank > 10 && weakRank <= 50 && !canGetWeakReward);
        top100RewardPanel.Find ("Get").gameObject.SetActive (weakRank > 50 && weakRank <= 100 && !canGetWeakReward);

        // Disabled by default; only the countdown branch below enables it, and only when the event
        // is running and has a rank tag.
        racingDetailPanel.Find ("Btn-Racing").GetComponent<Button> ().interactable = false;
        if (LocalDB.getEvent1stRewardState (rankTag)) {
            firstPosRewardPanel.Find ("InfoText").GetComponent<Text> ().text = "Finish in first position in this race.";
        } else {
            firstPosRewardPanel.Find ("InfoText").GetComponent<Text> ().text = "Achieved!";
        }

        if (LocalDB.getEventFinishRewardState (rankTag)) {
            finishRewardPanel.Find ("InfoText").GetComponent<Text> ().text = "Finish the race.";
        } else {
            finishRewardPanel.Find ("InfoText").GetComponent<Text> ().text = "Achieved!";
        }

        // All three goal texts are reset first, because the same panels are reused for every event
        // and one may still say "Achieved!" from the last event.
        top10RewardPanel.Find ("InfoText").GetComponent<Text> ().text = "Qualify within the top 10.";
        top50RewardPanel.Find ("InfoText").GetComponent<Text> ().text = "Qualify within the top 50.";
        top100RewardPanel.Find ("InfoText").GetComponent<Text> ().text = "Qualify within the top 100.";

        if (!canGetWeakReward) {
            if (weakRank <= 10 && weakRank > 0) {
                top10RewardPanel.Find ("InfoText").GetComponent<Text> ().text = "Achieved!";
            } else if (weakRank <= 50 && weakRank > 10) {
                top50RewardPanel.Find ("InfoText").GetComponent<Text> ().text = "Achieved!";
            } else if (weakRank <= 100 && weakRank > 50) {
                top100RewardPanel.Find ("InfoText").GetComponent<Text> ().text = "Achieved!";
            }
        }
            
        XGameConfigs.Match match = null;
        if (idx < XGlobal.eventsMatchList.Count) {
            match = XGlobal.eventsMatchList [idx];
            if (match != null) {
                XGameConfigs.EventReward reward = match.newReward;
                // Reward amounts are shown for every tier, earned or not, as plain integer text.
                firstPosRewardPanel.Find ("GoldText").GetComponent<Text> ().text = reward.firstPosReward.gold + string.Empty;
                firstPosRewardPanel.Find ("DiamondText").GetComponent<Text> ().text = reward.firstPosReward.diamond + string.Empty;
                finishRewardPanel.Find ("GoldText").GetComponent<Text> ().text = reward.finishReward.gold + string.Empty;
                finishRewardPanel.Find ("DiamondText").GetComponent<Text> ().text = reward.finishReward.diamond + string.Empty;
                top10RewardPanel.Find ("GoldText").GetComponent<Text> ().text = reward.top10Reward.gold + string.Empty;
                top10RewardPanel.Find ("DiamondText").GetComponent<Text> ().text = reward.top10Reward.diamond + string.Empty;
                top50RewardPanel.Find ("GoldText").GetComponent<Text> ().text = reward.top50Reward.gold + string.Empty;
                top50RewardPanel.Find ("DiamondText").GetComponent<Text> ().text = reward.top50Reward.diamond + string.Empty;
                top100RewardPanel.Find ("GoldText").GetComponent<Text> ().text = reward.top100Reward.gold + string.Empty;
                top100RewardPanel.Find ("DiamondText").GetComponent<Text> ().text = reward.top100Reward.diamond + string.Empty;

                Transform child =  racingDetailPanel.Find ("Btn-Leaderboard/Bottom/TextTime");
                Text numText = null;
                if (child != null) {
                    numText = child.GetComponent<Text> ();
                    if (numText != null) {
                        long st = XUtils.Tools.convertDateTimeToSecond (match.startTime);
                        long sn = LocalDB.serverTime;
                        long en = XUtils.Tools.convertDateTimeToSecond (match.finishTime);
                        // An empty newRankTag also shows zero time and keeps racing disabled, even
                        // inside the event window.
                        if (st > sn + (int)Time.timeSinceLevelLoad || en < sn + (int)Time.timeSinceLevelLoad || string.IsNullOrEmpty(match.newRankTag)) {
                            numText.text = "0d 0h 0m";
                        } else {
                            numText.text = XUtils.Tools.convertSecondToDHMTime (en - sn - (int)Time.timeSinceLevelLoad);
                            racingDetailPanel.Find ("Btn-Racing").GetComponent<Button> ().interactable = true;
                        }
                    }
                }
                child = racingDetailPanel.Find ("Btn-Leaderboard/Bottom/Text");
                if (child != null) {
                    numText = child.GetComponent<Text> ();
                    if (numText != null) {
                        if (match.myNewRank > 0) {
                            numText.text = "POS." + match.myNewRank;
                        } else {
                            numText.text = "UNRANKED";
                        }
                    }
                }

                child = racingDetailPanel.Find ("Btn-Racing");
                if (child != null) {
                    Transform raceLabel = child.Find ("Text");
                    Transform needCarLabel = child.Find ("TextNeedLevel");
                    if (raceLabel != null && needCarLabel != null) {
                        Text raceText = raceLabel.GetComponent<Text> ();
                        Text needCarText = needCarLabel.GetComponent<Text> ();
                        if (raceText != null && needCarText != null) {
                            // Three cases: a single required car, a required car range, or no
                            // restriction. Each case sets curSelectCarList and curCarListIdx
                            // before updateCar.
                            if (match.needCarIdx >= 0) {
                                curSelectCarList = new List<XGameConfigs.Car>();
                                // A one-item list, so updateCar hides both arrows. The label asks
                                // for the car when it is still locked.
                                curSelectCarList.Add(XGameConfigs.instance.cars[match.needCarIdx]);
                                if (LocalDB.isCarUnlocked (match.needCarIdx, XGlobal.instance.getCarNameByIdx (match.needCarIdx))) {
                                    raceLabel.gameObject.SetActive (true);
                                    needCarLabel.gameObject.SetActive (false);
                                } else {
                                    raceLabel.gameObject.SetActive (false);
                                    needCarLabel.gameObject.SetActive (true);
                                    //还没购买，显示需要解锁
                                    needCarText.text = XGlobal.instance.getCarNameByIdx (match.needCarIdx) + "\nNEEDED";
                                }
                                curCarListIdx = 0;
                            } else if(match.needCarRange != XGameConfigs.CarRange.None) {
                                curSelectCarList = XGlobal.instance.getCarListByCarRange(match.needCarRange);
                                List<XGameConfigs.Car> allcars = XGameConfigs.instance.cars;
                                int unlockCarIdx = -1;
                                int maxCarIdx = -1;
                                int minCarIdx = allcars.Count;
                                // Scans from the highest car index down and stops at the first
                                // unlocked car in the range, so unlockCarIdx is the highest-index
                                // unlocked car in that range, or -1 when none is unlocked.
                                for (int i = allcars.Count - 1; i >= 0; --i) {
                                    if (allcars[i].carRangeId == match.needCarRange) {
                                        if (i > maxCarIdx) {
                                            maxCarIdx = i;
                                        }
                                        if (i < minCarIdx) {
                                            minCarIdx = i;
                                        }
                                        if (LocalDB.isCarUnlocked(i, XGlobal.instance.getCarNameByIdx(i))) {
                                            unlockCarIdx = i;
                                            break;
                                        }
                                    }
                                }
                                // Racing is allowed when the current car is in the range or an
                                // unlocked car in the range was found. In that case the preview
                                // starts at the current car if it fits the range, and at the found
                                // car otherwise.
                                if (XGameConfigs.instance.cars [LocalDB.curCarIdx].carRangeId == match.needCarRange
                                    || (unlockCarIdx >= 0 && LocalDB.isCarUnlocked(unlockCarIdx, XGlobal.instance.getCarNameByIdx(unlockCarIdx)))) {
                                    raceLabel.gameObject.SetActive (true);
                                    needCarLabel.gameObject.SetActive (false);
                                    if (XGameConfigs.instance.cars [LocalDB.curCarIdx].carRangeId == match.needCarRange) {
                                        //设置当前车的Idx
                                        curCarListIdx = getCarListIdx (XGlobal.instance.getCarNameByIdx(LocalDB.curCarIdx));
                                    } else {
                                        curCarListIdx = getCarListIdx(XGlobal.instance.getCarNameByIdx(unlockCarIdx));
                                    }
                                } else {
                                    // With no usable car, the first car of the range list is
                                    // previewed and the label names the range as a need.
                                    raceLabel.gameObject.SetActive (false);
                                    needCarLabel.gameObject.SetActive (true);
                                    //还没购买
                                    needCarText.text = "\"" + match.needCarRange + "\" LEVEL\nCAR NEEDED";
                                    curCarListIdx = 0;
                                }
                            } else {//无车辆限制，默认当前车，
                                raceLabel.gameObject.SetActive (true);
                                needCarLabel.gameObject.SetActive (false);
                                // The whole car list is offered, positioned at the current car;
                                // getCarListIdx falls back to 0 if the name is not found.
                                curSelectCarList = XGameConfigs.instance.cars;
                                curCarListIdx = getCarListIdx(XGlobal.instance.getCarNameByIdx(LocalDB.curCarIdx));
                            }
                            // Shows the chosen car; false is passed because no arrow was pressed.
                            updateCar(curCarListIdx, false);
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// Linear search of curSelectCarList by exact name that returns the first match. It returns 0
    /// when there is no match or the list is empty, so curSelectCarList must be set before calling.
    /// </summary>
    private int getCarListIdx(string carName){
        int idx = 0;
        XGameConfigs.Car car = null;
        for (int i = 0, max = curSelectCarList.Count; i < max; i++) {
            car = curSelectCarList [i];
            if (car != null && car.name.Equals(carName)) {
                idx = i;
                break;
            }
        }
        return idx;
    }

    /// <summary>
    /// Clamps the requested position, updates the arrows, lock overlay and garage preview, and
    /// ignores calls during the 0.5-second debounce.
    /// </summary>
    void updateCar(int idx, bool leftBtn){
        if (carChanging) {
            return;
        }
        // The reset timer is scheduled before the flag is set; this order is harmless because the
        // delegate runs only after 0.5 seconds.
        StartCoroutine (DelayInvoke.start (delegate {
            carChanging = false;
        }, 0.5f));
        carChanging = true;
        int count = curSelectCarList.Count;
        // With more than one car the index is clamped to [0, count-1]. Example: count=3 and idx=3
        // gives 2, with only the left arrow shown; idx=-1 gives 0, with only the right arrow. With
        // one car, curCarListIdx is left as it is.
        if (count > 1) {
            if (idx >= count - 1) {
                idx = count - 1;
                leftArrow.gameObject.SetActive (true);
                rightArrow.gameObject.SetActive (false);
            } else if (idx <= 0) {
                idx = 0;
                leftArrow.gameObject.SetActive (false);
                rightArrow.gameObject.SetActive (true);
            } else {
                leftArrow.gameObject.SetActive (true);
                rightArrow.gameObject.SetActive (true);
            }
            curCarListIdx = idx;
        } else {
            idx = 0;
            leftArrow.gameObject.SetActive (false);
            rightArrow.gameObject.SetActive (false);
        }
        // The lock overlay shows when the selected car is locked; the car's global index is found
        // from its name.
        carLock.gameObject.SetActive (!LocalDB.isCarUnlocked (XGlobal.instance.getCarIdxByName (curSelectCarList [idx].name), curSelectCarList [idx].name));

        if (garage == null) {
            garage = transform.root.GetComponent<GarageScene> ();
        }
        // The preview takes the car's global index, not its list position, and leftBtn is passed
        // on unchanged.
        if (garage != null) {
            //更新位置，不允许保存车
            garage.updateCurCar (XGlobal.instance.getCarIdxByName (curSelectCarList [idx].name),
                false, leftBtn, true);
        }
    }

    /// <summary>
    /// Needs curEventRankTag; without it nothing changes and the panel stays hidden.
    /// </summary>
    public void showEventReward() {
        if (string.IsNullOrEmpty(curEventRankTag)) {
            return;
        }
        gettingReward = false;
        if (curEventReward == null) {
            curEventReward = new EventReward ();
        }
        curEventReward.rankTag = curEventRankTag;
        XGameConfigs.Match match = null;
        // Checks every match against both its previous and its new tag; a later match overwrites
        // an earlier one. If none matches, the name and image keep the reused object's previous
        // values.
        for (int i = 0, max = XGlobal.eventsMatchList.Count; i < max; i++) {
            match = XGlobal.eventsMatchList [i];
            if (match != null) {
                if (curEventRankTag.Equals (match.lastRankTag)) {
                    curEventReward.eventImgUrl = match.lastMatchImgUrl;
                    curEventReward.eventName = match.lastShowSceneName;
                } else if (curEventRankTag.Equals (match.newRankTag)) {
                    curEventReward.eventImgUrl = match.newMatchImgUrl;
                    curEventReward.eventName = match.newShowSceneName;
                }
            }
        }
        // Logs each of the six reward parts at error level before they are summed.
        LogManager.LogError (curEventRankTag + ", finish gold: " + LocalDB.getEventRewardGold (curEventRankTag, XGlobal.EventRewardType.Finish));
        LogManager.LogError (curEventRankTag + ", 1st gold: " + LocalDB.getEventRewardGold (curEventRankTag, XGlobal.EventRewardType.FirstPos));
        LogManager.LogError (curEventRankTag + ", weak gold: " + LocalDB.getEventRewardGold (curEventRankTag, XGlobal.EventRewardType.Weak));

        LogManager.LogError (curEventRankTag + ", finish diamond: " + LocalDB.getEventRewardDiamond (curEventRankTag, XGlobal.EventRewardType.Finish));
        LogManager.LogError (curEventRankTag + ", 1st diamond: " + LocalDB.getEventRewardDiamond (curEventRankTag, XGlobal.EventRewardType.FirstPos));
        LogManager.LogError (curEventRankTag + ", weak diamond: " + LocalDB.getEventRewardDiamond (curEventRankTag, XGlobal.EventRewardType.Weak));

        // The total is the sum of three reward types, e.g. finish 100, first place 200 and weekly
        // 0 give 300 gold.
        curEventReward.rewardGold = LocalDB.getEventRewardGold (curEventRankTag, XGlobal.EventRewardType.Finish) +
        LocalDB.getEventRewardGold (curEventRankTag, XGlobal.EventRewardType.FirstPos) +
        LocalDB.getEventRewardGold (curEventRankTag, XGlobal.EventRewardType.Weak);
        curEventReward.rewardDiamond = LocalDB.getEventRewardDiamond (curEventRankTag, XGlobal.EventRewardType.Finish) +
        LocalDB.getEventRewardDiamond (curEventRankTag, XGlobal.EventRewardType.FirstPos) +
        LocalDB.getEventRewardDiamond (curEventRankTag, XGlobal.EventRewardType.Weak);
        rewardGoldText.text = curEventReward.rewardGold + string.Empty;
        rewardDiamondText.text = curEventReward.rewardDiamond + string.Empty;
        rewardEventTitle.text = curEventReward.eventName;

        // The image is set only when both the target and the texture exist.
        AsyncImageDownload.Instance.downloadImage(curEventReward.eventImgUrl, delegate(string path, Texture tex) {
            if (rewardEventImg != null && tex != null) {
                rewardEventImg.texture = tex;
            }
        }, 128, 128);

        // Only turns the reward panel on; the list and detail panels keep their current state.
        racingRewardPanel.gameObject.SetActive (true);
    }

    /// <summary>
    /// Dispatches on the clicked GameObject's name; names not listed are ignored.
    /// </summary>
    public void commonClick(GameObject btn){
        switch (btn.name) {
            // Event01 to Event03 map to curEventIdx 0 to 2; only the message below opens the
            // detail view.
            case "Event01":
                XGlobal.curEventIdx = 0;
                MsgFacade.sendMsg (MsgFacade.MsgType.ShowEventDetailDlg);
                break;
            case "Event02":
                XGlobal.curEventIdx = 1;
                MsgFacade.sendMsg (MsgFacade.MsgType.ShowEventDetailDlg);
                break;
            case "Event03":
                XGlobal.curEventIdx = 2;
                MsgFacade.sendMsg (MsgFacade.MsgType.ShowEventDetailDlg);
                break;
            case "Btn-Leaderboard":
                MsgFacade.sendMsg (MsgFacade.MsgType.ShowRankDlg);
                break;
            case "Button-Claim":
                acceptReward ();
                break;
            // The arrows pass the next or previous position; updateCar clamps it and drops the
            // click during its debounce.
            case "Btn-ArrowL":
                updateCar (curCarListIdx - 1, true);
                break;
            case "Btn-ArrowR":
                updateCar (curCarListIdx + 1, false);
                break;
            case "Btn-About":
                rewardAboutPanel.gameObject.SetActive (true);
                break;
            case "Btn-Colse":
                rewardAboutPanel.gameObject.SetActive (false);
                break;
        }
    }

    /// <summary>
    /// Without a tag, only asks for the event dialog to be shown again. With a tag, credits the
    /// totals computed by showEventReward, if any.
    /// </summary>
    private void acceptReward(){
        if (string.IsNullOrEmpty (curEventRankTag)) {
            MsgFacade.sendMsg (MsgFacade.MsgType.ShowEventRacingDlg);
            return;
        }
        if (curEventReward != null) {
            // Clearing the weekly state for this tag means showEventList will not fetch for it
            // again, and showEventDetail treats the tier as achieved.
            LocalDB.updateEventWeakRewardState (false, curEventRankTag);
            // Diamonds are reported in the same "Gold" bonus call multiplied by 500, e.g. 3
            // diamonds are reported as 1500.
            RiseSdk.Instance.UM_bonus("Gold", curEventReward.rewardGold, 1.0d, 3);
            RiseSdk.Instance.UM_bonus("Gold", curEventReward.rewardDiamond*500, 1.0d, 3);
            LocalDB.updateGold (curEventReward.rewardGold);
            LocalDB.updateDiamond (curEventReward.rewardDiamond);
            MsgFacade.sendMsg (MsgFacade.MsgType.UpdateNums);
        }
        // Clearing the tag and the reward object means a second claim click takes the early-return
        // path and credits nothing.
        curEventRankTag = null;
        curEventReward = null;
        MsgFacade.sendMsg (MsgFacade.MsgType.ShowEventRacingDlg);
    }

    /// <summary>
    /// Turning the parent off and on in the same frame runs OnDisable and then OnEnable on it and
    /// its active children before the new name and range sprite are set.
    /// </summary>
    public void showCarTitle(string carName, Sprite carRangeSprite) {
        carNameText.transform.parent.gameObject.SetActive(false);
        carNameText.transform.parent.gameObject.SetActive(true);
        carNameText.text = carName;
        carRangeImg.sprite = carRangeSprite;
    }

    /// <summary>
    /// Adds nothing to the base behaviour.
    /// </summary>
    public override void onBack() {
        base.onBack();
    }
}
