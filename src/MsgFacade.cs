using System.Collections.Generic;

/// <summary>
/// Hands each message to whoever listens for it. One listener a message: a later one takes the
/// place of the earlier, so a reloaded scene does not leave the old one listening.
/// </summary>
public static class MsgFacade {

    public enum MsgType {
        ShowEventDetailDlg,
        ShowRankDlg,
        ShowEventRacingDlg,
        UpdateNums
    }

    private static readonly Dictionary<MsgType, System.Action> listeners = new Dictionary<MsgType, System.Action> ();

    public static void listen (MsgType type, System.Action listener) {
        listeners [type] = listener;
    }

    public static void sendMsg (MsgType type) {
        System.Action listener;
        if (listeners.TryGetValue (type, out listener)) {
            listener ();
        }
    }
}
