// The host's part: builds each scene as the engine would load it, with blank placeholder clips, and
// reads typed commands that run frames, click buttons and press Escape.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {

	/// <summary>
	/// Starts scene 0, then runs a typed command a line until the input ends or the game quits.
	/// </summary>
	public static void Main(){
		Engine.Start (BuildScene);
		string line;
		while (!Engine.HasQuit && (line = Console.ReadLine ()) != null) {
			Run (line);
		}
	}

	/// <summary>
	/// wait SECONDS runs frames, click NAME clicks the active button of that name and runs a frame, back
	/// presses Escape for one frame.
	/// </summary>
	public static void Run(string command){
		string[] words = command.Trim().Split(' ', 2);
		if (words[0] == "wait" && words.Length == 2 && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds)) {
			for (int frame = 0; frame < Math.Round(seconds / Time.deltaTime); frame++) {
				Engine.Frame ();
			}
		} else if (words[0] == "click" && words.Length == 2) {
			Button button = GameObject.FindObjectsOfType<Button>().FirstOrDefault(widget => widget.name == words[1]);
			if (button == null) {
				Console.WriteLine ("no button " + words[1]);
				return;
			}
			button.onClick.Invoke ();
			Engine.Frame ();
		} else if (words[0] == "back") {
			Engine.PressKey (KeyCode.Escape);
			Engine.Frame ();
		} else {
			Console.WriteLine ("commands: wait SECONDS, click NAME, back");
		}
	}

	/// <summary>
	/// Makes the objects of a scene that the scripts look up by name, in the build order: 0 intro, 1 menu,
	/// 2 rules, 3 more, 4 question, 5 game.
	/// </summary>
	public static void BuildScene(int level){
		switch (level) {
		case 0:
			new GameObject ("Main Camera").AddComponent<Camera> ();
			new GameObject ("GlobalManager").AddComponent<GlobalManager> ();
			new GameObject ("SceneManager").AddComponent<SceneManager> ();
			GameObject sound = new GameObject ("SoundManager");
			sound.AddComponent<AudioSource> ();
			sound.AddComponent<AudioSource> ();
			SoundManager soundManager = sound.AddComponent<SoundManager> ();
			soundManager.lAudioClips = Enumerable.Range(0, 26).Select(index => new AudioClip { name = "clip" + index }).ToList();
			soundManager.buttonClip = new AudioClip { name = "click" };
			new GameObject ("UIManager").AddComponent<UIManager> ();
			new GameObject ("TempUI").AddComponent<Canvas> ();
			new GameObject ("AlphaLabel").AddComponent<Text> ();
			new GameObject ("Logo").AddComponent<Image> ();
			foreach (string name in new[] { "NameText1", "NameText2", "NameText3", "AuthorText" }) {
				new GameObject (name).AddComponent<Text> ();
			}
			break;
		case 1:
			foreach (string name in new[] { "PlayButton", "RulesButton", "?Button", "MoreButton" }) {
				new GameObject (name).AddComponent<Button> ();
			}
			new GameObject ("UIManager").AddComponent<UIManager> ();
			break;
		case 5:
			for (int tag = 0; tag < 13; tag++) {
				int userTag = tag;
				GameObject userObject = new GameObject ("User" + tag);
				User user = userObject.AddComponent<User> ();
				userObject.AddComponent<Button>().onClick.AddListener(delegate { user.PlayAudio(userTag); });
			}
			break;
		default:
			new GameObject("MenuButton").AddComponent<Button>().onClick.AddListener(delegate { UIManager.GetUIManager().Test(); });
			if (level == 3) {
				OnlineContent link = new GameObject("LinkButton").AddComponent<OnlineContent>();
				link.gameObject.AddComponent<Button>().onClick.AddListener(delegate { link.WebAddress("https://example.com"); });
			}
			break;
		}
	}
}
