// Stands in for NGUI's Localization: texts by key and language from Resources/Localization.csv
// (first row "KEY,<languages...>", then a key and one text per language on each row); a missing
// text gives back its key.

using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    private static TextAsset _asset;
    private static string[] _languages = new string[0];
    private static Dictionary<string, string[]> _texts = new Dictionary<string, string[]>();
    private static string _language;

    /// <summary>
    /// The language texts are given in; the first language of the file until one is set.
    /// </summary>
    public static string language
    {
        get
        {
            Load();
            return _language ?? (_languages.Length > 0 ? _languages[0] : null);
        }
        set => _language = value;
    }

    /// <summary>
    /// The key's text in the current language, or the key itself when there is none.
    /// </summary>
    public static string Get(string key)
    {
        int column = System.Array.IndexOf(_languages, language);
        string[] row;
        if (key != null && _texts.TryGetValue(key, out row) && column >= 0 && column < row.Length && row[column].Length > 0)
        {
            return row[column];
        }

        return key;
    }

    /// <summary>
    /// Reads the file again when the asset Resources gives is not the one read last.
    /// </summary>
    private static void Load()
    {
        var asset = Resources.Load<TextAsset>("Localization");
        if (ReferenceEquals(asset, _asset))
        {
            return;
        }

        _asset = asset;
        _languages = new string[0];
        _texts = new Dictionary<string, string[]>();
        var rows = ReadCsv(asset != null ? asset.text : "");
        if (rows.Count == 0)
        {
            return;
        }

        _languages = rows[0].GetRange(1, rows[0].Count - 1).ConvertAll(l => l.Trim()).ToArray();
        for (var i = 1; i < rows.Count; i++)
        {
            var row = rows[i];
            if (row[0].Length > 0)
            {
                _texts[row[0]] = row.GetRange(1, row.Count - 1).ConvertAll(t => t.Replace("\\n", "\n")).ToArray();
            }
        }
    }

    /// <summary>
    /// Splits CSV text into rows of fields. A quoted field may hold commas, line breaks and doubled
    /// quotes.
    /// </summary>
    private static List<List<string>> ReadCsv(string text)
    {
        var rows = new List<List<string>>();
        var row = new List<string>();
        var field = new StringBuilder();
        var quoted = false;
        for (var i = text.Length > 0 && text[0] == '\uFEFF' ? 1 : 0; i < text.Length; i++)
        {
            var c = text[i];
            if (quoted)
            {
                if (c != '"')
                {
                    field.Append(c);
                }
                else if (i + 1 < text.Length && text[i + 1] == '"')
                {
                    field.Append('"');
                    i++;
                }
                else
                {
                    quoted = false;
                }
            }
            else if (c == '"')
            {
                quoted = true;
            }
            else if (c == ',')
            {
                row.Add(field.ToString());
                field.Clear();
            }
            else if (c == '\n' || c == '\r')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                {
                    i++;
                }

                row.Add(field.ToString());
                field.Clear();
                rows.Add(row);
                row = new List<string>();
            }
            else
            {
                field.Append(c);
            }
        }

        if (field.Length > 0 || row.Count > 0)
        {
            row.Add(field.ToString());
            rows.Add(row);
        }

        return rows;
    }
}
