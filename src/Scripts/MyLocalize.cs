/*
 * Loads localized strings from text files under Resources "Localize/" into two static key-to-text
 * tables and serves lookups from them. LoadLanguageFile(bool) is the entry point. It first picks a
 * language, then fills the primary table, sets footerMulti, and fills the multi table, which reads
 * footerMulti to choose its column. Last, it expands "<%key%>" placeholders across both tables.
 * GetText checks the multi table first and falls back to the primary one. LoadAdditionalText reads
 * a separate file into a plain array and uses the same footerMulti column choice.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;
using System.IO;

/// <summary>
/// All state is static; the single component instance exists only so that a GameObject named
/// "Localizer" is present in the scene.
/// </summary>
public class Localize : MonoBehaviour { // シングルトン

    private Localize() {}
    static Localize instance = null;
    /// <summary>
    /// Lazily creates the "Localizer" GameObject and attaches this component on first access; later
    /// accesses return the stored instance.
    /// </summary>
    static Localize Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("Localizer");
                instance = go.AddComponent(typeof(Localize)) as Localize;
            }
            return instance;
        }
    }
    public static Localize GetInstance()
    {
        return Localize.Instance;
    }

    //////////////////////////////////////////////////////////////// 言語判別は SystemLanguage // http://unity3d.com/support/documentation/ScriptReference/SystemLanguage.html
    public const int LANGUAGE_ENGLISH = 1;
    /// <summary>
    /// These values match the column indices LoadLanguageFileMulti picks for each language: English
    /// 1, Japanese 2, Spanish 3, French 4, Indonesian 5, Chinese simplified 6, traditional 7,
    /// Korean 8.
    /// </summary>
    public const int LANGUAGE_JAPANESE = 2;
    public const int LANGUAGE_SPANISH = 3;
    public const int LANGUAGE_FRENCH = 4;
    public const int LANGUAGE_INDONESIAN = 5;
    public const int LANGUAGE_CHINESE_CN = 6;
    public const int LANGUAGE_CHINESE_TW = 7;
    public const int LANGUAGE_KOREAN = 8;
    /// <summary>
    /// Filled from Localize/Secondary and Localize/Primary; only the English or Japanese column is
    /// used here.
    /// </summary>
    static Hashtable textTable;
    /// <summary>
    /// Filled from the "Multi" files, which carry one column per supported language.
    /// </summary>
    static Hashtable textTableMulti;
    public static string footer;
    /// <summary>
    /// Language tag that selects the column for the multi table and for LoadAdditionalText; an
    /// empty string means Japanese.
    /// </summary>
    public static string footerMulti;
    public static SystemLanguage language;
    /// <summary>
    /// Set after the first load so that later calls with flgFrc false return at once.
    /// </summary>
    static bool initialized = false;

    /// <summary>
    /// Pass flgFrc true to reload after changing the "Language" preference; otherwise only the
    /// first call does any work.
    /// </summary>
    public static void LoadLanguageFile(bool flgFrc)
    {
        if (initialized && !flgFrc) return;
        // Requires a GameObject named "System" carrying an MUI component, even outside the editor,
        // because the lookup runs before the platform check.
        MUI mui = GameObject.Find("System").GetComponent<MUI>();
        // In the Windows or macOS editor, a TestLanguage other than Unknown overrides the saved
        // preference.
        if ((Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
            && mui.TestLanguage != SystemLanguage.Unknown) { language = mui.TestLanguage; }
        else
        {
            // "Default", a missing key or any unrecognised string all fall through to the device
            // language in the switch's default branch.
            string playerPrefsLanguage = PlayerPrefs.GetString("Language", "Default");
            switch (playerPrefsLanguage) {
                case "English" : language = SystemLanguage.English; break;
                case "Japanese": language = SystemLanguage.Japanese; break;
                case "Spanish" : language = SystemLanguage.Spanish; break;
                case "French"  : language = SystemLanguage.French; break;
                case "Indonesian": language = SystemLanguage.Indonesian; break;
                case "Chinese_CN": language = SystemLanguage.ChineseSimplified; break;
                case "Chinese_TW": language = SystemLanguage.ChineseTraditional; break;
                case "Korean"  : language = SystemLanguage.Korean; break;
                default        : language = Application.systemLanguage; break;
            }
        }

        // The primary table must be loaded before the expansion pass below, because that pass
        // reads textTable.Count.
        LoadLanguageFile(language);
        initialized = true;
        print("SET LANGUAGE : " + language.ToString());
        // footerMulti must be set before LoadLanguageFileMulti runs. Portuguese shares "(ES)" and
        // so the Spanish column; any language not listed gets "(Eng)" and the English column.
        switch (language)
        {
            case SystemLanguage.Chinese: footerMulti = "(CN)"; break;
            case SystemLanguage.ChineseSimplified: footerMulti = "(CN)"; break;
            case SystemLanguage.ChineseTraditional: footerMulti = "(TW)"; break;
            case SystemLanguage.French: footerMulti = "(FR)"; break;
            case SystemLanguage.Indonesian: footerMulti = "(ID)"; break;
            case SystemLanguage.Japanese: footerMulti = string.Empty; break;
            case SystemLanguage.Korean: footerMulti = "(KR)"; break;
            case SystemLanguage.Portuguese: footerMulti = "(ES)"; break;
            case SystemLanguage.Spanish: footerMulti = "(ES)"; break;
            default: footerMulti = "(Eng)"; break;
        }
        LoadLanguageFileMulti();
        print("SET MULTI LANGUAGE FOOTER : " + footerMulti);

        // A Hashtable's Keys and Values enumerate in matching order, so index w pairs each key
        // with its own text in the parallel arrays.
        string[] textKey = new string[textTable.Count];
        string[] textText = new string[textTable.Count];
        string[] textKeyMulti = new string[textTableMulti.Count];
        string[] textTextMulti = new string[textTableMulti.Count];
        int w = 0;
        foreach (string key in textTable.Keys) { textKey[w] = key; w++; }
        w = 0;
        foreach (string key in textTable.Values) { textText[w] = key; w++; }
        w = 0;
        foreach (string key in textTableMulti.Keys) { textKeyMulti[w] = key; w++; }
        w = 0;
        foreach (string key in textTableMulti.Values) { textTextMulti[w] = key; w++; }
        
        // Primary texts get placeholders from both tables. This is a single pass, so a placeholder
        // brought in by a replacement is resolved only if its key comes later in the j loop.
        // Example: A="x<%B%>" and B="y" gives A="xy".
        for (int i = 0; i < textKey.Length; i++)
        {
            for (int j = 0; j < textKey.Length; j++)
            {
                textText[i] = textText[i].Replace("<%" + textKey[j] + "%>", textText[j]);
            }
            for (int j = 0; j < textKeyMulti.Length; j++)
            {
                textText[i] = textText[i].Replace("<%" + textKeyMulti[j] + "%>", textTextMulti[j]);
            }
        }
        // Multi texts are expanded the same way, reading primary texts that the loop above has
        // already expanded.
        for (int i = 0; i < textKeyMulti.Length; i++)
        {
            for (int j = 0; j < textKey.Length; j++)
            {
                textTextMulti[i] = textTextMulti[i].Replace("<%" + textKey[j] + "%>", textText[j]);
            }
            for (int j = 0; j < textKeyMulti.Length; j++)
            {
                textTextMulti[i] = textTextMulti[i].Replace("<%" + textKeyMulti[j] + "%>", textTextMulti[j]);
            }
        }
        // The tables are rebuilt from the parallel arrays because the Hashtable was being
        // enumerated to fill them and is not updated in place.
        textTable = new Hashtable();
        textTable.Clear();
        for (int i = 0; i < textKey.Length; i++)
        {
            textTable.Add(textKey[i], textText[i]);
        }
        textTableMulti = new Hashtable();
        textTableMulti.Clear();
        for (int i = 0; i < textKeyMulti.Length; i++)
        {
            textTableMulti.Add(textKeyMulti[i], textTextMulti[i]);
        }

    }

    /// <summary>
    /// Fills textTable for one language and expands placeholders within that table only. It also
    /// sets footer to empty for Japanese and to "(Eng)" for every other language.
    /// </summary>
    static void LoadLanguageFile(SystemLanguage lang)
    {
        // Ensures the "Localizer" object exists whenever text is loaded.
        GetInstance(); // インスタンス生成
        TextAsset[] textAsset = new TextAsset[2];
        // Secondary is read before Primary. A key that appears in both files makes Hashtable.Add
        // throw, because keys must be unique across the two files.
        textAsset[0] = Resources.Load("Localize/Secondary") as TextAsset;
        textAsset[1] = Resources.Load("Localize/Primary") as TextAsset;
        textTable = new Hashtable();
        textTable.Clear();
        // Column 1 is English and column 2 is Japanese; every other language reads column 1.
        int textLang = 1;
        switch (lang)
        {
            case SystemLanguage.Japanese: textLang = 2; break;
            case SystemLanguage.English: textLang = 1; break;
            default: textLang = 1; break;
        }
        for (int i = 0; i < textAsset.Length; i++)
        {
            // A missing resource is skipped, so the table can come from one file alone or be
            // empty.
            if (textAsset[i] == null) continue;
            StringReader reader = new StringReader(textAsset[i].text);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                // Lines shorter than two characters and lines starting with "//" are ignored.
                if (line.Length < 2 || line.Substring(0, 2) == "//") continue; // 空行・コメント行は登録しない
                string[] col = line.Split('|');
                string key = col[0];
                // Falls back to column 1 when the line lacks the requested column. A line with no
                // '|' has only col[0], so the col[1] read throws.
                string text = textLang < col.Length ? col[textLang] : col[1];
                // A literal backslash followed by n in the file becomes a real line break.
                text = text.Replace("\\n", "\n");
                textTable.Add(key, text);
            }
            reader.Close();
        }

        string[] textKey = new string[textTable.Count];
        string[] textText = new string[textTable.Count];
        int w = 0;
        foreach (string key in textTable.Keys) { textKey[w] = key; w++; }
        w = 0;
        foreach (string key in textTable.Values) { textText[w] = key; w++; }

        for (int i = 0; i < textKey.Length; i++)
        {
            for (int j = 0; j < textKey.Length; j++)
            {
                textText[i] = textText[i].Replace("<%" + textKey[j] + "%>", textText[j]);
            }
        }
        textTable = new Hashtable();
        textTable.Clear();
        for (int i = 0; i < textKey.Length; i++)
        {
            textTable.Add(textKey[i], textText[i]);
        }
        if (lang == SystemLanguage.Japanese) footer = string.Empty;
        else footer = "(Eng)";
    }

    /// <summary>
    /// Reads the per-language files; the column comes from footerMulti, so the caller must set
    /// footerMulti first.
    /// </summary>
    public static void LoadLanguageFileMulti()
    {
        TextAsset[] textAsset = new TextAsset[2];
        textAsset[0] = Resources.Load("Localize/SecondaryMulti") as TextAsset;
        textAsset[1] = Resources.Load("Localize/PrimaryMulti") as TextAsset;
        textTableMulti = new Hashtable();
        textTableMulti.Clear();
        int textLang = 1;

        // Example: "(FR)" selects column 4, so "K|Hello|こんにちは|Hola|Bonjour" stores "Bonjour" under
        // K. A null footerMulti reaches default and selects English.
        switch (footerMulti)
        {
            case "" : textLang = 2; break;
            case "(Eng)" : textLang = 1; break;
            case "(ES)" : textLang = 3; break;
            case "(FR)" : textLang = 4; break;
            case "(ID)" : textLang = 5; break;
            case "(CN)" : textLang = 6; break;
            case "(TW)" : textLang = 7; break;
            case "(KR)" : textLang = 8; break;
            default : textLang = 1; break;
        }
        for (int i = 0; i < textAsset.Length; i++)
        {
            if (textAsset[i] == null) continue;
            StringReader reader = new StringReader(textAsset[i].text);
            // The first line of each Multi file is always discarded, whatever it contains.
            reader.ReadLine();
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Length < 2 || line.Substring(0, 2) == "//") continue; // 空行・コメント行は登録しない
                string[] col = line.Split('|');
                string key = col[0];
                // A missing column or an empty cell both fall back to the English text in column
                // 1.
                string text = textLang < col.Length ? col[textLang] : string.Empty;
                if (text == string.Empty) text = col[1];
                text = text.Replace("\\n", "\n");
                // As in the primary load, a key repeated across SecondaryMulti and PrimaryMulti
                // makes Add throw.
                textTableMulti.Add(key, text);
            }
            reader.Close();
        }
        string[] textKey = new string[textTableMulti.Count];
        string[] textText = new string[textTableMulti.Count];
        int w = 0;
        foreach (string key in textTableMulti.Keys) { textKey[w] = key; w++; }
        w = 0;
        foreach (string key in textTableMulti.Values) { textText[w] = key; w++; }

        for (int i = 0; i < textKey.Length; i++)
        {
            for (int j = 0; j < textKey.Length; j++)
            {
                textText[i] = textText[i].Replace("<%" + textKey[j] + "%>", textText[j]);
            }
        }
        textTableMulti = new Hashtable();
        textTableMulti.Clear();
        for (int i = 0; i < textKey.Length; i++)
        {
            textTableMulti.Add(textKey[i], textText[i]);
        }
    }

    /// <summary>
    /// Returns the multi-table text if one exists and is non-empty, otherwise the primary-table
    /// text, and otherwise an empty string; a missing key never throws.
    /// </summary>
    public static string GetText(string key)
    {
        string ret;
        ret = GetTextMulti(key);
        if (ret != string.Empty) return ret;
        if (textTable == null) return string.Empty;
        if (!textTable.ContainsKey(key)) return string.Empty;
        return textTable[key].ToString();
    }

    public static string GetTextMulti(string key)
    {
        if (textTableMulti == null) return string.Empty;
        if (!textTableMulti.ContainsKey(key)) return string.Empty;
        return textTableMulti[key].ToString();
    }
    /// <summary>
    /// Asks the font to rasterize every primary-table string at the given size and style, so
    /// textTable must already be loaded; the multi table is not included.
    /// </summary>
    public static void MakeFontCache(Font font, int size, FontStyle style)
    {
        foreach (string txt in textTable.Values)
        {
            font.RequestCharactersInTexture(txt, size, style);
        }
    }
    /// <summary>
    /// Returns one string per usable line of Localize/&lt;fileName&gt;, or null if the resource is
    /// missing. Columns here count from 0 with no key column: English is column 0 and Japanese
    /// column 1.
    /// </summary>
    public static string[] LoadAdditionalText(string fileName)
    {
        GetInstance(); // インスタンス生成
        TextAsset textAsset = Resources.Load("Localize/" + fileName) as TextAsset;
        string[] textList = new string[0];
        int textLang = 1;
        // Uses the same footerMulti mapping as the multi table, then subtracts one when indexing
        // below; "(ES)" reads column 2.
        switch (footerMulti)
        {
            case "": textLang = 2; break;
            case "(Eng)": textLang = 1; break;
            case "(ES)": textLang = 3; break;
            case "(FR)": textLang = 4; break;
            case "(ID)": textLang = 5; break;
            case "(CN)": textLang = 6; break;
            case "(TW)": textLang = 7; break;
            case "(KR)": textLang = 8; break;
            default: textLang = 1; break;
        }
        if (textAsset == null) return null;
        StringReader reader = new StringReader(textAsset.text);
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            if (line.Length < 2 || line.Substring(0, 2) == "//") continue; // 空行・コメント行は登録しない
            string[] col = line.Split('|');
            string text = string.Empty;
            // A missing column or an empty cell falls back to column 0.
            if (textLang - 1 < col.Length) text = col[textLang - 1];
            if (text == string.Empty) text = col[0];
            text = text.Replace("\\n", "\n");
            // Each line's text is added with MyArray.StrAdd in file order.
            textList = MyArray.StrAdd(textList, text);
        }
        reader.Close();
        return textList;
    }
}
