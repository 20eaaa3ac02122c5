using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the scripts through example's scenes and typed commands. The engine's state is static, so the
/// tests stay in this one class and run one at a time.
/// </summary>
public class GameTests {

	private static readonly Color START_BACKGROUND = new Color (0f, 0.6823f, 0.6156f, 0.0196f);
	private static readonly Color GAME_BACKGROUND = new Color (0.7254f, 0.8156f, 0.8452f, 0.0196f);

	private readonly StringWriter _output = new StringWriter ();

	/// <summary>
	/// A fresh start of the game: the scripts' static singletons cleared, as a new launch has them.
	/// </summary>
	public GameTests(){
		foreach (FieldInfo field in typeof(GlobalManager).Assembly.GetTypes().SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.NonPublic))) {
			if (!field.IsLiteral) {
				field.SetValue (null, null);
			}
		}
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
		return _output.ToString().Split(Environment.NewLine);
	}

	private static AudioSource Music {
		get { return GameObject.FindObjectsOfType<AudioSource>()[0]; }
	}

	[Fact]
	public void IntroPlaysItsClipThenReachesTheMenu(){
		Assert.Contains ("SoundManager plays clip0", Play("wait 1"));
		Assert.DoesNotContain ("SoundManager plays clip1", Play("wait 10"));
		Assert.Contains ("SoundManager plays clip1", Play("wait 1"));
	}

	[Fact]
	public void ASecondVisitToTheGameStartsAFreshCountdown(){
		Play ("wait 12", "click PlayButton", "wait 31", "back", "click PlayButton", "wait 29");
		Assert.Equal (13, GameObject.FindObjectsOfType<User>().Length);
		Play ("wait 1.5");
		Assert.Empty (GameObject.FindObjectsOfType<User>());
	}
}
