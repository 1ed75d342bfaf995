using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The balance books read so far, and their sheets as typed rows.
/// A book is { "Sheet": [ { "column": value, ... }, ... ], ... }.
/// </summary>
public static class GoogleDataLoader
{
    static Dictionary<string, JsonElement> books = new Dictionary<string, JsonElement>();

    /// <summary>
    /// Caches the book's text; false when it is not valid JSON.
    /// </summary>
    internal static bool SetBook(string bookId, string json)
    {
        try
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                books[bookId] = document.RootElement.Clone();
            }
            return true;
        }
        catch (JsonException e)
        {
            Debug.Log("Balance book " + bookId + " is not valid: " + e.Message);
            return false;
        }
    }

    /// <summary>
    /// The rows of a sheet, columns mapped onto T's public fields of the same name.
    /// Null when the book or the sheet is missing.
    /// </summary>
    public static T[] ReadSheet<T>(string bookId, string sheet) where T : new()
    {
        if (!books.ContainsKey(bookId))
        {
            GoogleSheetDownloader.Instance.ReadBookFromFile(bookId, null);
        }
        if (!books.TryGetValue(bookId, out JsonElement book) || book.ValueKind != JsonValueKind.Object
            || !book.TryGetProperty(sheet, out JsonElement rows) || rows.ValueKind != JsonValueKind.Array)
        {
            return null;
        }

        List<T> result = new List<T>();
        foreach (JsonElement row in rows.EnumerateArray())
        {
            if (row.ValueKind != JsonValueKind.Object) continue;
            // Boxed, so that fields of a struct T are set too.
            object item = new T();
            foreach (JsonProperty cell in row.EnumerateObject())
            {
                FieldInfo field = typeof(T).GetField(cell.Name, BindingFlags.Public | BindingFlags.Instance);
                if (field == null) continue;
                string text = cell.Value.ValueKind == JsonValueKind.String ? cell.Value.GetString() : cell.Value.GetRawText();
                if (TryParse(text, field.FieldType, out object value)) field.SetValue(item, value);
            }
            result.Add((T)item);
        }
        return result.ToArray();
    }

    // Empty cells and values that do not parse leave the field as it is.
    static bool TryParse(string text, Type type, out object value)
    {
        CultureInfo culture = CultureInfo.InvariantCulture;
        value = null;
        if (type == typeof(string))
        {
            value = text;
        }
        else if (type == typeof(float) && float.TryParse(text, NumberStyles.Float, culture, out float f))
        {
            value = f;
        }
        else if (type == typeof(int) && double.TryParse(text, NumberStyles.Float, culture, out double d))
        {
            value = (int)d;
        }
        else if (type == typeof(bool))
        {
            if (bool.TryParse(text, out bool b)) value = b;
            else if (text == "1" || text == "0") value = text == "1";
        }
        return value != null;
    }
}
