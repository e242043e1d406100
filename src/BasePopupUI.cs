using UnityEngine;

/// <summary>
/// The popups' base: show makes the popup active, onBack closes it.
/// </summary>
public class BasePopupUI : MonoBehaviour {

    public virtual void show (System.Action showCompleteEvent = null, object data = null) {
        gameObject.SetActive (true);
        if (showCompleteEvent != null) {
            showCompleteEvent ();
        }
    }

    public virtual void onBack () {
        gameObject.SetActive (false);
    }
}
