/*
 * Drives the game's scripts through the example's scene builder and typed commands, then checks
 * the printed lines and the live objects. The constructor resets static state and restarts the
 * engine at scene 0. Play feeds commands to Program.Run and returns the captured output. A frame
 * lasts 0.1 seconds, so "wait 12" runs 120 frames, which carries the intro through to the menu.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Runs the scripts through example's scenes and typed commands. The engine's state is static, so the
/// tests stay in this one class and run one at a time.
/// </summary>
public class GameTests {

	/// <summary>
	/// Assert.Equal compares these structs by value, so each component must equal what the scripts
	/// set exactly.
	/// </summary>
	private static readonly Color START_BACKGROUND = new Color (0f, 0.6823f, 0.6156f, 0.0196f);
	private static readonly Color GAME_BACKGROUND = new Color (0.7254f, 0.8156f, 0.8452f, 0.0196f);

	/// <summary>
	/// Output builds up over the whole test, so Play returns every line since start, not just the
	/// lines from the latest commands.
	/// </summary>
	private readonly StringWriter _output = new StringWriter ();

	/// <summary>
	/// A fresh start of the game: the scripts' static singletons cleared, as a new launch has them.
	/// </summary>
	public GameTests(){
		// Nulls every non-constant, non-public static field in the assembly holding GlobalManager,
		// which clears the singletons; const fields are skipped because FieldInfo.SetValue throws
		// on literals.
		foreach (FieldInfo field in typeof(GlobalManager).Assembly.GetTypes().SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.NonPublic))) {
			if (!field.IsLiteral) {
				field.SetValue (null, null);
			}
		}
		// Redirected before Start so that scene 0's Awake output is captured too.
		Console.SetOut (_output);
		Engine.Start (Program.BuildScene);
	}

	/// <summary>
	/// Runs the commands and returns all that the game has printed so far, a line each.
	/// </summary>
	private string[] Play(params string[] commands){
		foreach (string command in commands) {
			Program.Run (command);
		}
		// Called with no commands, this returns the output so far; the trailing newline leaves a
		// final empty entry.
		return _output.ToString().Split(Environment.NewLine);
	}

	private static AudioSource Music {
		// The first AudioSource made in scene 0 is the first of SoundManager's two, and
		// FindObjectsOfType keeps creation order.
		get { return GameObject.FindObjectsOfType<AudioSource>()[0]; }
	}

	private static string[] TextNames(){
		return GameObject.FindObjectsOfType<Text>().Select(text => text.name).ToArray();
	}

	private static bool IsTimeoutClip(string line){
		// Matches exact lines as AudioSource.Play prints them, for the even clips 16 through 24.
		return new[] { 16, 18, 20, 22, 24 }.Any(clip => line == "SoundManager plays clip" + clip);
	}

	[Fact]
	public void IntroPlaysItsClipThenReachesTheMenu(){
		// 0.5 seconds rounds to 5 frames.
		Assert.Contains ("SoundManager plays clip0", Play("wait 0.5"));
		Assert.Equal (START_BACKGROUND, Camera.main.backgroundColor);
		Assert.Null (GameObject.FindObjectOfType<Image>());
		// 55 more frames brings the total to 60, or six seconds.
		Play ("wait 5.5");
		Assert.Equal (8, GameObject.FindObjectOfType<Image>().transform.localScale.x);
		Assert.Single (TextNames(), name => name == "NameText2" || name == "NameText3");
		Play ("wait 3");
		Assert.Equal (new[] { "AlphaLabel", "NameText1", "AuthorText" }, TextNames());
		// After 10 seconds in total clip1 has not played yet, and one more second later it has,
		// which pins its start between the two.
		Assert.DoesNotContain ("SoundManager plays clip1", Play("wait 1.5"));
		Assert.Contains ("SoundManager plays clip1", Play("wait 1"));
	}

	[Fact]
	public void MenuPlaysItsMusicAndEachButtonClicksAndLoadsItsScene(){
		// 120 frames pass the intro and load the menu.
		Play ("wait 12");
		Assert.Equal (("clip1", 0.25f, true), (Music.clip.name, Music.volume, Music.loop));
		Assert.Equal (GAME_BACKGROUND, Camera.main.backgroundColor);
		// Each button with the scene index it loads; back returns to the menu before the next
		// click.
		foreach ((string button, int scene) in new[] { ("PlayButton", 5), ("RulesButton", 2), ("?Button", 4), ("MoreButton", 3) }) {
			Play ("click " + button);
			Assert.Equal (scene, SceneManager.GetSceneManager().GetCurrentScene());
			Play ("back");
		}
		// Four clicks give four button sounds.
		Assert.Equal (4, Play().Count(line => line == "SoundManager plays click"));
	}

	[Fact]
	public void SubScreensLoopTheirMusicQuietly(){
		Play ("wait 12");
		foreach (string button in new[] { "RulesButton", "MoreButton", "?Button" }) {
			Play ("click " + button);
			Assert.Equal (("clip2", 0.25f, true), (Music.clip.name, Music.volume, Music.loop));
			Assert.Equal (GAME_BACKGROUND, Camera.main.backgroundColor);
			Play ("back");
		}
	}

	[Fact]
	public void GameStopsTheMusicThenHidesTheUsersAndPlaysATimeoutClipAfterThirtySeconds(){
		Assert.Contains ("SoundManager stops", Play("wait 12", "click PlayButton"));
		Assert.Equal ((1f, false), (Music.volume, Music.loop));
		// No timeout by 29.5 seconds after the click, one by 30.5, so the countdown ends at about
		// 30 seconds.
		Assert.DoesNotContain (Play("wait 29.5"), IsTimeoutClip);
		Assert.Equal (13, GameObject.FindObjectsOfType<User>().Length);
		Assert.Single (Play("wait 1"), IsTimeoutClip);
		Assert.Empty (GameObject.FindObjectsOfType<User>());
	}

	[Theory]
	[InlineData (4, 24, false)]
	[InlineData (1, 18, true)]
	public void TimeoutClipIsFollowedTenSecondsLaterExceptClip24(int seed, int clip, bool followed){
		Play ("wait 12");
		UnityEngine.Random.InitState (seed);
		Assert.Contains ("SoundManager plays clip" + clip, Play("click PlayButton", "wait 31"));
		Assert.DoesNotContain ("SoundManager plays clip" + (clip + 1), Play("wait 8.5"));
		Assert.Equal (followed, Play("wait 1").Contains("SoundManager plays clip" + (clip + 1)));
	}

	[Fact]
	public void TappingAUserPlaysTheClipThreeAfterItsTag(){
		Assert.Contains ("SoundManager plays clip5", Play("wait 12", "click PlayButton", "click User2"));
	}

	[Fact]
	public void WebLinkClicksThenHandsTheAddressOn(){
		string[] lines = Play("wait 12", "click MoreButton", "click LinkButton");
		// Finds the printed address and takes it with the next two lines to check their order.
		Assert.Equal (new[] { "https://example.com", "SoundManager plays click", "Application opens https://example.com" }, lines.SkipWhile(line => line != "https://example.com").Take(3));
	}

	[Fact]
	public void BackLoadsThePreviousSceneAndQuitsOnTheMenu(){
		Play ("wait 12", "click RulesButton", "back");
		Assert.Equal (1, SceneManager.GetSceneManager().GetCurrentScene());
		Assert.Contains ("Application quits", Play("back"));
	}

	[Fact]
	public void BackDuringTheGameCancelsTheCountdown(){
		// Back leaves the game scene before 30 seconds, so no timeout clip plays at all.
		Assert.DoesNotContain (Play("wait 12", "click PlayButton", "back", "wait 31"), IsTimeoutClip);
	}

	[Fact]
	public void EveryFrameTurnsTheScreenBackToLandscape(){
		Play ("wait 0.1");
		Screen.orientation = ScreenOrientation.Portrait;
		Play ("wait 0.1");
		Assert.Equal (ScreenOrientation.LandscapeLeft, Screen.orientation);
	}

	[Fact]
	public void ManagersSurviveSceneLoads(){
		MonoBehaviour[] managers = GameObject.FindObjectsOfType<MonoBehaviour>();
		Play ("wait 12", "click RulesButton", "back");
		Assert.Equal (managers, GameObject.FindObjectsOfType<MonoBehaviour>());
	}

	[Fact]
	public void BackDuringTheIntroReloadsItAndItsDuplicateManagersGo(){
		MonoBehaviour[] managers = GameObject.FindObjectsOfType<MonoBehaviour>();
		Play ("wait 1", "back");
		// The reload builds a second camera, yet the script list is unchanged, so the duplicate
		// managers were destroyed.
		Assert.Equal (2, GameObject.FindObjectsOfType<Camera>().Length);
		Assert.Equal (managers, GameObject.FindObjectsOfType<MonoBehaviour>());
	}

	[Fact]
	public void PoolHoldsEachManagerOnce(){
		Play ("wait 0.1");
		GlobalManager global = GlobalManager.GetGlobalManager ();
		foreach (MonoBehaviour manager in GameObject.FindObjectsOfType<MonoBehaviour>()) {
			// Adding an object already pooled fails; removing succeeds once and then fails.
			Assert.False (global.AddElementToPool(manager.gameObject));
			Assert.True (global.RemoveElementFromPool(manager.gameObject));
			Assert.False (global.RemoveElementFromPool(manager.gameObject));
			Assert.True (global.AddElementToPool(manager.gameObject));
		}
	}

	[Fact]
	public void TestLoadsTheMenu(){
		Play ("wait 12", "click MoreButton", "click MenuButton");
		Assert.Equal (1, SceneManager.GetSceneManager().GetCurrentScene());
	}

	[Fact]
	public void ASecondVisitToTheGameStartsAFreshCountdown(){
		// The first countdown has already fired; 29 seconds into the second visit all 13 users
		// remain, and by 30.5 they are gone.
		Play ("wait 12", "click PlayButton", "wait 31", "back", "click PlayButton", "wait 29");
		Assert.Equal (13, GameObject.FindObjectsOfType<User>().Length);
		Play ("wait 1.5");
		Assert.Empty (GameObject.FindObjectsOfType<User>());
	}
}
