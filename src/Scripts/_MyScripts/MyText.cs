/*
 * String helpers for Japanese text: half-width to full-width katakana, full-width to half-width
 * ASCII, extraction of the last parenthesised part, and seconds formatted as clock or day-clock
 * text.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class MyText : MonoBehaviour {
    // 文字列の半角 全角変換
    public static string ConvertToZenkakuKana(string txt)
    {
        string hankaku = "ｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜｦﾝｧｨｩｪｫｯｬｭｮﾞﾟｰ";
        string zenkaku = "アイウエオカキクケコサシスセソタチツテトナニヌネノハヒフヘホマミムメモヤユヨラリルレロワヲンァィゥェォッャュョ゛゜ー";
        string hankaku2 = "ｳﾞｶﾞｷﾞｸﾞｹﾞｺﾞｻﾞｼﾞｽﾞｾﾞｿﾞﾀﾞﾁﾞﾂﾞﾃﾞﾄﾞﾊﾞﾋﾞﾌﾞﾍﾞﾎﾞﾊﾟﾋﾟﾌﾟﾍﾟﾎﾟ";
        string zenkaku2 = "ヴガギグゲゴザジズゼゾダヂヅデドバビブベボパピプペポ";
        string txt2 = txt;
        // Voiced and semi-voiced pairs go first, because the single-character pass would otherwise
        // turn "ｶﾞ" into "カ゛" rather than "ガ".
        for (int i = 0; i < zenkaku2.Length; i++)
        {
            txt2 = txt2.Replace(hankaku2.Substring(i * 2, 2), zenkaku2.Substring(i, 1));
        }
        for (int i = 0; i < hankaku.Length; i++)
        {
            txt2 = txt2.Replace(hankaku[i], zenkaku[i]);
        }
        return txt2;
    }

    public static string ConvertToHankaku(string txt)
    {
        // Full-width digits, letters, colon, hyphen-minus and ideographic space; each matched run
        // is converted as a whole.
        Regex r = new Regex("[０-９Ａ-Ｚａ-ｚ：－　]+");
        txt = r.Replace(txt, new MatchEvaluator(myReplacer));
        return txt;
    }
    private static string myReplacer(Match m)
    {
        return ToHankaku(m.Value);
    }
    private static string ToZenkaku(string txt)
    {
        string txt2 = null;
        for (int i = 0; i < txt.Length; i++)
        {
            txt2 += (char)(txt[i] + 65248);
        }
        return txt2;
    }
    private static string ToHankaku(string txt)
    {
        string txt2 = null;
        for (int i = 0; i < txt.Length; i++)
        {
            // Full-width ASCII forms sit exactly 65248 code points above their ASCII counterparts.
            // The ideographic space does not follow that offset, so it is mapped to ' ' directly.
            txt2 += txt[i] == '　' ? ' ' : (char)(txt[i] - 65248);
        }
        return txt2;
    }

    /// <summary>
    /// Returns the text inside the last ')' and the nearest '(' before it; "a(b)(cd)" gives "cd".
    /// It returns empty if either bracket is missing.
    /// </summary>
    public static string GetInParenthesis(string txt)
    {
        int index = txt.LastIndexOf(')');
        if (index == -1) return string.Empty;
        int index2 = txt.LastIndexOf('(', index - 1);
        if (index2 == -1) return string.Empty;
        return txt.Substring(index2 + 1, index - index2 - 1);
    }

    /// <summary>
    /// Hours do not wrap. Example: 3725.5 gives "01:02:05.5".
    /// </summary>
    public static string GetTimeString(float tim)
    {
        float seco = tim % 60;
        int minu = ( (int)(tim / 60) ) % 60;
        int hour = (int)(tim / 3600);
        return hour.ToString("00") + ":" + minu.ToString("00") + ":" + seco.ToString("00.0");
    }

    /// <summary>
    /// Hours wrap at 24 and whole days come first. Example: 90061 gives "01 01:01:01.0".
    /// </summary>
    public static string GetDateString(float tim)
    {
        float seco = tim % 60;
        int minu = ((int)(tim / 60)) % 60;
        int hour = ((int)(tim / 3600)) % 24;
        int day = (int)(tim / 86400);
        return day.ToString("00") + " " + hour.ToString("00") + ":" + minu.ToString("00") + ":" + seco.ToString("00.0");
    }
}
