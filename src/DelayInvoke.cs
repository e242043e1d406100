using System.Collections;
using UnityEngine;

/// <summary>
/// Runs an action after a delay, as a coroutine.
/// </summary>
public class DelayInvoke : MonoBehaviour {

    private static DelayInvoke runner;

    /// <summary>The coroutine for a caller's StartCoroutine: waits, then runs the action.</summary>
    public static IEnumerator start (System.Action action, float seconds) {
        yield return new WaitForSeconds (seconds);
        action ();
    }

    /// <summary>The same, run on an object of its own, for callers that are no MonoBehaviour.</summary>
    public static void delayDo (System.Action action, float seconds) {
        if (runner == null) {
            runner = new GameObject ("DelayInvoke").AddComponent<DelayInvoke> ();
        }
        runner.StartCoroutine (start (action, seconds));
    }
}
