/*
 * Checks how Localize chooses its language and texts. English is used at first and the Language
 * preference after it is set. For "Default" the system language is used, and in the editor the
 * TestLanguage field on the System object's MUI is used. Each choice also sets footerMulti. The
 * first test registers extra text assets through Engine.RegisterAsset, reloads and reads their
 * keys, then registers loaders that return null.
 */
using UnityEngine;
using Xunit;

public class LocalizeTests : SceneTest {
	[Fact]
	public void TextsComeInTheLanguageOfThePreferenceWithKeysSubstituted() {
		Assert.Equal("Block Rescue", Localize.GetText("AppTitle"));
		Assert.Equal("Rate Block Rescue", Localize.GetTextMulti("ReviewRate"));
		PlayerPrefs.SetString("Language", "Japanese");
		Localize.LoadLanguageFile(true);
		Assert.Equal(SystemLanguage.Japanese, Localize.language);
		Assert.Equal("ブロックレスキュー", Localize.GetText("AppTitle"));
		Assert.StartsWith("ブロックレスキューへようこそ！\n", Localize.GetText("HelpText"));
		Assert.Equal("はい", Localize.GetText("Yes"));
		// An unknown key gives an empty string. Primary holds 17 entries, and a missing file gives
		// null.
		Assert.Equal(string.Empty, Localize.GetText("NoSuchKey"));
		Assert.Equal(17, Localize.LoadAdditionalText("Primary").Length);
		Assert.Null(Localize.LoadAdditionalText("NoSuchFile"));
		// In both registered assets the third column is the Japanese text, which is the one read
		// after reloading under Japanese.
		Engine.RegisterAsset("Localize/Secondary", () => new TextAsset("Extra|More|もっと\n\nX\n"));
		Engine.RegisterAsset("Localize/SecondaryMulti", () => new TextAsset("key|English|Japanese\n\nMaybe|Maybe|たぶん\n"));
		Localize.LoadLanguageFile(true);
		Assert.Equal("もっと", Localize.GetText("Extra"));
		Assert.Equal("たぶん", Localize.GetText("Maybe"));
		Assert.Single(Localize.LoadAdditionalText("Secondary"));
		// The loaders are set back to null so that later loads get no extra text.
		Engine.RegisterAsset("Localize/Secondary", () => null);
		Engine.RegisterAsset("Localize/SecondaryMulti", () => null);
	}

	[Fact]
	public void LanguageComesFromThePreferenceElseTheSystemAndSetsTheFooter() {
		// Each preference gives a footer and a translation of Yes. "Default" follows the system
		// language, set to Japanese here, and has no footer.
		string[] pref = { "Chinese_TW", "Korean", "French", "Spanish", "Indonesian", "Default" };
		string[] footer = { "(TW)", "(KR)", "(FR)", "(ES)", "(ID)", string.Empty };
		string[] yes = { "是", "예", "Oui", "Sí", "Ya", "はい" };
		Application.systemLanguage = SystemLanguage.Japanese;
		for (int i = 0; i < pref.Length; i++) {
			PlayerPrefs.SetString("Language", pref[i]);
			Localize.LoadLanguageFile(true);
			Assert.Equal(footer[i], Localize.footerMulti);
			Assert.Equal(yes[i], Localize.GetText("Yes"));
		}
		Application.systemLanguage = SystemLanguage.English;
		Application.platform = RuntimePlatform.WindowsEditor;
		// In the editor TestLanguage picks Korean. After TestLanguage is set to Unknown, a load
		// with false keeps Korean.
		GameObject.Find("System").GetComponent<MUI>().TestLanguage = SystemLanguage.Korean;
		Localize.LoadLanguageFile(true);
		Assert.Equal("(KR)", Localize.footerMulti);
		GameObject.Find("System").GetComponent<MUI>().TestLanguage = SystemLanguage.Unknown;
		Localize.LoadLanguageFile(false);
		Assert.Equal(SystemLanguage.Korean, Localize.language);
	}
}
