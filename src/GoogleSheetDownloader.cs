using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Reads the local copy of a balance book, Balance/&lt;bookId&gt;.json next to the program.
/// </summary>
public class GoogleSheetDownloader
{
    public static GoogleSheetDownloader Instance { get; } = new GoogleSheetDownloader();

    public void ReadBookFromFile(string bookId, Action<bool> done)
    {
        string path = Path.Combine(AppContext.BaseDirectory, "Balance", bookId + ".json");
        if (!File.Exists(path))
        {
            Debug.Log("Balance book not found: " + path);
            done?.Invoke(false);
            return;
        }
        bool read = GoogleDataLoader.SetBook(bookId, File.ReadAllText(path));
        done?.Invoke(read);
    }
}
