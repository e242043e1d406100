using UnityEngine;

/// <summary>
/// The garage scene's own start, on the root of the dialog's tree: opens the event dialog on its
/// messages and shows the car the dialog picks.
/// </summary>
public class GarageScene : MonoBehaviour {

    public EventRacingDlg eventRacingDlg;

    /// <summary>Each level's badge, by CarRange.</summary>
    public Sprite[] carRangeSprites;

    /// <summary>The car the garage shows.</summary>
    public int curShowCarIdx;

    public void Start () {
        MsgFacade.listen (MsgFacade.MsgType.ShowEventRacingDlg, delegate {
            eventRacingDlg.show ();
            eventRacingDlg.showEventList ();
            eventRacingDlg.showEventReward ();
        });
        MsgFacade.listen (MsgFacade.MsgType.ShowEventDetailDlg, delegate {
            eventRacingDlg.show ();
            eventRacingDlg.showEventDetail (XGlobal.curEventIdx);
        });
    }

    /// <summary>
    /// Shows the car at idx; save also makes it the player's current car. leftBtn is the side the
    /// car model comes in from, and the model is not part of this project.
    /// </summary>
    public void updateCurCar (int idx, bool save, bool leftBtn, bool showTitle) {
        curShowCarIdx = idx;
        if (save) {
            LocalDB.curCarIdx = idx;
        }
        if (showTitle) {
            XGameConfigs.Car car = XGameConfigs.instance.cars [idx];
            eventRacingDlg.showCarTitle (car.name, carRangeSprites [(int)car.carRangeId]);
        }
    }
}
