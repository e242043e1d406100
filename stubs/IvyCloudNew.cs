// Stand-in for the game's leaderboard server (not the server). The boards are read from the file
// that the LEADERBOARD_FILE environment variable names: a line "tag,name" each, best first.
// A board's reply is the player's rank on it (0 when not on it), then that page's names, a line each.
using System;
using System.Collections.Generic;
using System.IO;

public class IvyCloudNew {

    public static readonly IvyCloudNew Instance = new IvyCloudNew ();

    private string playerName;

    public void RequestServerSecTime (Action<string> callback) {
        callback (DateTimeOffset.UtcNow.ToUnixTimeSeconds ().ToString ());
    }

    /// <summary>Takes the player's name, and answers it.</summary>
    public void RequestSetPlayerName (string name, Action<string> callback) {
        playerName = name;
        callback (name);
    }

    /// <summary>Answers null when there is no board file.</summary>
    public void RequestLeaderBoardsData (string tag, int start, int count, Action<string> callback) {
        string path = Environment.GetEnvironmentVariable ("LEADERBOARD_FILE");
        if (string.IsNullOrEmpty (path) || !File.Exists (path)) {
            callback (null);
            return;
        }
        List<string> board = new List<string> ();
        foreach (string line in File.ReadAllLines (path)) {
            string[] cols = line.Split (',');
            if (cols.Length == 2 && cols [0] == tag) {
                board.Add (cols [1]);
            }
        }
        List<string> reply = new List<string> { (board.IndexOf (playerName) + 1).ToString () };
        for (int i = start; i < board.Count && i < start + count; i++) {
            reply.Add (board [i]);
        }
        callback (string.Join ("\n", reply));
    }
}
