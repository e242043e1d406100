/// <summary>
/// Passes error messages to Unity's error log as they are.
/// </summary>
public static class LogManager {

    public static void LogError (string message) {
        UnityEngine.Debug.LogError (message);
    }
}
