/*
 * Drives the game from Init to the Title scene and through each Title button as a player would,
 * checking the scene reached, the dialog shown and the saved data. The private helpers wait on the
 * frame loop: start runs until the Title is initialized, throughInit follows a pass back through
 * Init to the Title, and restart forces that pass. Tests that change process-wide settings (an
 * environment variable, the console writer, the app language) put them back in finally blocks, so
 * later tests don't inherit them.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The start through Init and the Title jobs (T1-T6), tapped as the player does; then the start-up rules.
/// </summary>
[Collection("Engine")]
public class TitleTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so the harness is reset before every test; the
	/// Engine collection keeps these classes from running in parallel with each other.
	/// </summary>
	public TitleTests()
	{
		GameHarness.reset();
	}

	/// <summary>
	/// Read anew on each use, since a pass through Init can replace the DataManager instance, as T4
	/// checks.
	/// </summary>
	private static DataManager data { get { return SingletonGameObject<DataManager>.instance; } }

	private static TitleScene title { get { return GameHarness.find<TitleScene>(); } }

	// What the player's `type` does: sets the field's text and sends its onEndEdit.
	private static void type(InputField field, string text)
	{
		// Setting text alone doesn't raise onEndEdit, so it is invoked with the field's current
		// text, and the 60 frames let whatever its listener starts settle.
		field.text = text;
		field.onEndEdit.Invoke(field.text);
		GameHarness.run(60);
	}

	// From Init until the Title takes taps.
	private static void start()
	{
		GameHarness.start();
		waitForTitle();
	}

	private static void waitForTitle()
	{
		GameHarness.runUntil(() => title != null && title.isInitialized, "the title's initialization");
	}

	// Back through Init (a restart of the app, or a Title job) to the Title.
	private static void throughInit()
	{
		// Init is waited for first, so the Title check can't pass on the Title that was already
		// up.
		GameHarness.runUntilScene("Init");
		GameHarness.runUntilScene("Title");
		waitForTitle();
	}

	private static void restart()
	{
		SceneManager.LoadScene("Init");
		throughInit();
	}

	private static string cacheFile(string folderGetter)
	{
		// Asks the Android activity for a folder through the named Java getter and drops a marker
		// file there, so a test can see whether a clear removed it.
		string folder = FileSystem.getFilePath(activity => activity.Call<AndroidJavaObject>(folderGetter));
		string file = Path.Combine(folder, "cached.bin");
		File.WriteAllText(file, "x");
		return file;
	}

	[Fact]
	public void startShowsTheTitleWithTheVersion()
	{
		start();

		Assert.True(title.isInitialized);
		// The version label is found by its object name; Single throws unless exactly one matches.
		Assert.EndsWith("1.3.5", title.GetComponentsInChildren<Text>().Single(text => text.name == "_versionText").text);
		Assert.True(data.initialized);
		Assert.NotNull(data.playData);
	}

	[Theory]
	[InlineData(true, "Town")]
	[InlineData(false, "WorldMap")]
	public void T1_startAfterTheOpeningGoesToTownOrToTheWorldMap(bool townTutorialDone, string scene)
	{
		start();
		data.playData.completeTutorial(TutorialFlag.Opening);
		if (townTutorialDone) data.playData.completeTutorial(TutorialFlag.Town);

		GameHarness.tap(title, "onTapStart");

		GameHarness.runUntilScene(scene);
	}

	[Fact]
	public void T2_newGameAsksAgreementAndANameThenOpensTheOpeningQuest()
	{
		start();
		string path = ResourcePath.getPath(ResourcePath.Dialog.NameInputDialog);
		// The limit is set on the prefab as loaded through ResourceManager; the test relies on the
		// dialog opened later being made from it, so the typed name is cut at 8 characters.
		SingletonGameObject<ResourceManager>.instance.load<NameInputDialog>(path).GetComponentInChildren<InputField>(true).characterLimit = 8;

		GameHarness.tap(title, "onTapStart");
		GameHarness.tap(GameHarness.find<AgreementDialog>(), "onClickYes");
		var input = GameHarness.find<NameInputDialog>();
		var field = input.GetComponentInChildren<InputField>();

		// Only ASCII and ideographic spaces: the name counts as empty, an information dialog
		// opens, and after its OK the input dialog is still there.
		type(field, " \u3000 ");
		GameHarness.tap(input, "onClickOk");
		var information = GameHarness.find<CommonSimpleDialog>();
		Assert.Equal(data.locale.information.getTextOrEmpty("name_empty_title"), information.frame.title.text);
		GameHarness.tap(information, "onClickOk");
		// Unity's == reports a destroyed object as null, which Assert.NotNull would miss, so this
		// comparison shows the dialog wasn't destroyed.
		Assert.True(input != null);

		// "Alice Wo" is the first eight characters once the leading ideographic space and the
		// trailing space are gone.
		type(field, "\u3000Alice Wonderland ");
		Assert.Equal("Alice Wo", field.text);
		GameHarness.tap(input, "onClickOk");
		GameHarness.tap(GameHarness.find<NameConfirmDialog>(), "onClickYes");

		GameHarness.runUntilScene("Dungeon");
		Assert.Equal("Alice Wo", data.playData.name);
		// Confirming the name starts the opening quest, which the dungeon play data records.
		Assert.Equal(data.openingQuest.key, data.dungeonPlayData.questKey);
	}

	[Fact]
	public void T3_restoreReportsSuccessWithNothingRestored()
	{
		start();

		GameHarness.tap(title, "onClickRestore");

		var information = GameHarness.find<CommonSimpleDialog>();
		Assert.Equal(data.locale.information.getTextOrEmpty("restore_success_title"), information.frame.title.text);
		// With no purchases on record nothing is restored, yet the success dialog shows and the
		// scene manager takes input again.
		Assert.Empty(data.playData.productKeys);
		Assert.True(SingletonGameObject<GameSceneManager>.instance.interactable);
	}

	[Fact]
	public void T4_clearCacheEmptiesTheCacheFoldersAndReloadsTheSave()
	{
		start();
		string[] files = { cacheFile("getCacheDir"), cacheFile("getExternalCacheDir") };
		data.playData.name = "Kei";
		data.save();
		// Kept to show that the clear went back through Init, which made a new DataManager, while
		// the saved name survived.
		var before = data;

		GameHarness.tap(title, "onClickClearCache");
		throughInit();

		Assert.All(files, file => Assert.False(File.Exists(file)));
		Assert.NotSame(before, data);
		Assert.Equal("Kei", data.playData.name);
	}

	[Fact]
	public void T5_aChosenLanguageIsStoredAndTheDataReloadsInIt()
	{
		start();
		// The app starts in Japanese; the finally block sets it back so other tests read the same
		// texts.
		Assert.Equal("名前を入れてください", data.locale.information.getTextOrEmpty("name_input_title"));
		try
		{
			GameHarness.tap(title, "onClickLanguages");
			GameHarness.runUntilScene("Init");
			var cells = GameHarness.find<InitScene>().uiRoot.GetComponentsInChildren<LanguageChoiceCell>();
			GameHarness.tap(cells.First(cell => cell.language == SystemLanguage.ChineseTraditional), "onDecide");
			GameHarness.runUntilScene("Title");

			Assert.Equal("zh-Hant", PlayerPrefs.GetString("Language"));
			Assert.Equal("請輸入名字", data.locale.information.getTextOrEmpty("name_input_title"));
		}
		finally
		{
			I18N.applicationLanguage = SystemLanguage.Japanese;
		}
	}

	[Fact]
	public void T6_theLinkButtonOpensTheLocaleUrl()
	{
		start();
		// Application.OpenURL's call is read from the console, so output is captured and the
		// previous writer put back even if the tap throws.
		var output = new StringWriter();
		var console = Console.Out;
		Console.SetOut(output);
		try
		{
			GameHarness.tap(title, "onClickElrilin");
		}
		finally
		{
			Console.SetOut(console);
		}

		Assert.Contains("OpenURL: " + data.locale.commons.getTextOrEmpty("elrilin_url"), output.ToString());
		Assert.True(title.interactable);
	}

	[Fact]
	public void aChangedAndroidApiLevelClearsTheCacheAtStart()
	{
		try
		{
			// The harness reads the API level from this variable: the same level across a restart
			// keeps the cache, and a new level clears it and stores the new value.
			Environment.SetEnvironmentVariable("ANDROID_SDK_INT", "28");
			start();
			string file = cacheFile("getCacheDir");
			restart();
			Assert.True(File.Exists(file));

			Environment.SetEnvironmentVariable("ANDROID_SDK_INT", "29");
			restart();

			Assert.False(File.Exists(file));
			Assert.Equal(29, PlayerPrefs.GetInt("LastOSVersioin"));
		}
		finally
		{
			// Removed so later tests run without a set API level.
			Environment.SetEnvironmentVariable("ANDROID_SDK_INT", null);
		}
	}
}
