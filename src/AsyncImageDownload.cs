using UnityEngine;

/// <summary>
/// Loads an event's image: a local file, or over http where there is a network.
/// </summary>
public class AsyncImageDownload {

    public static readonly AsyncImageDownload Instance = new AsyncImageDownload ();

    private static readonly System.Net.Http.HttpClient http = new System.Net.Http.HttpClient ();

    /// <summary>Calls back with the url and its texture, or with null when it can't be loaded.</summary>
    public void downloadImage (string url, System.Action<string, Texture> callback, int width, int height) {
        Texture2D tex = null;
        try {
            byte[] data = url.StartsWith ("http") ? http.GetByteArrayAsync (url).Result : System.IO.File.ReadAllBytes (url);
            tex = new Texture2D (width, height);
            tex.name = url;
            if (!tex.LoadImage (data)) {
                tex = null;
            }
        } catch (System.Exception e) {
            LogManager.LogError ("image " + url + ": " + e.Message);
        }
        callback (url, tex);
    }
}
