// Stand-in for the game's ad and analytics SDK (not the SDK): it only logs the bonus it is told.
public class RiseSdk {

    public static readonly RiseSdk Instance = new RiseSdk ();

    public void UM_bonus (string item, int num, double price, int trigger) {
        UnityEngine.Debug.Log ("bonus: " + item + " " + num + " at " + price + ", trigger " + trigger);
    }
}
