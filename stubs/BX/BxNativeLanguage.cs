// Stand-in for the BX SDK's native language service: application language and text look-up
// from the game's language table (Language.tsv beside the program). The application language is
// kept across starts, in BxLanguage.txt in the data folder.
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reads Language.tsv once: UTF-8, tab-separated, a header "key" followed by one column per
/// language code, then one row per key. A "\n" written in a cell is a line break. An unknown key
/// returns the key itself; a language without a column reads the English one.
/// </summary>
public class BxNativeLanguage
{
    private const string DefaultLanguage = "en";

    private static BxNativeLanguage _instance;

    private readonly Dictionary<string, string[]> _rows = new Dictionary<string, string[]>();
    private readonly Dictionary<string, int> _columns = new Dictionary<string, int>();
    private string _language = DefaultLanguage;

    public static BxNativeLanguage Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BxNativeLanguage();
            }
            return _instance;
        }
    }

    private BxNativeLanguage()
    {
        string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Language.tsv"));
        string[] header = lines[0].Split('\t');
        for (int i = 1; i < header.Length; i++)
        {
            _columns[header[i]] = i;
        }
        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Length == 0)
            {
                continue;
            }
            string[] cells = lines[i].Split('\t');
            _rows[cells[0]] = cells;
        }
        if (File.Exists(LanguageFile))
        {
            _language = File.ReadAllText(LanguageFile);
        }
    }

    private static string LanguageFile
    {
        get { return Path.Combine(UnityEngine.Application.persistentDataPath, "BxLanguage.txt"); }
    }

    public void SetApplicationLanguage(string language)
    {
        _language = language;
        Directory.CreateDirectory(UnityEngine.Application.persistentDataPath);
        File.WriteAllText(LanguageFile, language);
    }

    public string GetApplicationLanguage()
    {
        return _language;
    }

    public string GetLanguageValue(string key)
    {
        string[] cells;
        if (!_rows.TryGetValue(key, out cells))
        {
            return key;
        }
        int column;
        if (!_columns.TryGetValue(_language, out column))
        {
            column = _columns[DefaultLanguage];
        }
        return column < cells.Length ? cells[column].Replace("\\n", "\n") : string.Empty;
    }
}
