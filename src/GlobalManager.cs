/*
 * Keeps one persistent object that recolors the main camera, sets up music through SoundManager on
 * each scene load, and runs a timed countdown in the game scene. SceneManager supplies the current
 * and previous scene indices that the back key uses. OnLevelWasLoaded receives the loaded index
 * and chooses the setup for it. When the countdown reaches zero it sets the error flag, which
 * other components poll through GetError, and plays a randomly chosen clip. The pool list records
 * each object that registers itself, ignoring repeats.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GlobalManager : MonoBehaviour {

	
	/// <summary>
	/// Scene indices are build indices passed to Application.LoadLevel; UIManager repeats the same
	/// values, so both lists must change together.
	/// </summary>
	private const int INTRO_SCENE = 0;
	private const int START_SCENE = 1;
	private const int RULES_SCENE = 2;
	private const int MORE_SCENE = 3;
	private const int QUESTION_SCENE = 4;
	private const int GAME_SCENE = 5;

	/// <summary>
	/// The first instance to run Awake becomes the shared one returned by GetGlobalManager; later
	/// copies destroy their own game object.
	/// </summary>
	private static GlobalManager _instance = null;

	private EventSystem _eventSystem;
	private Camera _mainCamera;

	/// <summary>
	/// Created in Awake so that other components can register from their Start methods; it holds
	/// each object at most once.
	/// </summary>
	private List<Object> _pooledElements;

	/// <summary>
	/// Seconds the game-scene countdown starts from.
	/// </summary>
	private const float COUNTDOWN_TIME = 30;

	private readonly Color GAME_BACKGROUND = new Color (0.7254f, 0.8156f, 0.8452f, 0.0196f);
	private readonly Color START_BACKGROUND = new Color (0f, 0.6823f, 0.6156f, 0.0196f);



	/// <summary>
	/// Indices into SoundManager's clip list that are played when the countdown ends.
	/// </summary>
	private const int E1 = 16;
    private const int E2 = 18;
    private const int E3 = 20;
    private const int E4 = 22;
    private const int E5 = 24;
    private const int E6 = 25;



	/// <summary>
	/// Stays false until StartCountdown runs out; User objects hide themselves while it is true.
	/// </summary>
	private bool error;
	private bool shaking;
	/// <summary>
	/// Start sets this to float.MaxValue, and only entering the game scene resets it to
	/// COUNTDOWN_TIME.
	/// </summary>
	private float remainingTime;

	private const KeyCode ANDROID_BACK = KeyCode.Escape;



	public void Awake(){
		_pooledElements = new List<Object> ();

		if (_instance == null) {
			_instance = this;
		} else if (_instance != this) {
			Destroy (gameObject);
		}

		// Camera.main is looked up once, and the camera is marked to persist so the cached
		// reference stays valid across scene loads.
		if (_mainCamera == null) {
			_mainCamera = Camera.main;
		}

		DontDestroyOnLoad (gameObject);
		DontDestroyOnLoad (_mainCamera);
	}

	public void Start() {
		shaking = false;
		remainingTime = float.MaxValue;
		error = false;
		AddElementToPool(gameObject);
		_mainCamera.backgroundColor = START_BACKGROUND;
	}

	public void Update(){
		// Escape is the Android back button. For example, going from the start scene (1) to rules
		// (2) and pressing back loads 1, which records 2 as previous; pressing back again on 1
		// quits.
		if (Input.GetKeyDown (ANDROID_BACK) && SceneManager.GetSceneManager ().GetCurrentScene() == START_SCENE) {
			Application.Quit ();
		} else if (Input.GetKeyDown (ANDROID_BACK) && SceneManager.GetSceneManager().GetCurrentScene() != START_SCENE) {
			SceneManager.GetSceneManager().Load(SceneManager.GetSceneManager().GetPreviousScene());
		}
		
		// Checked every frame so any orientation change is undone at once.
		if (Screen.orientation != ScreenOrientation.LandscapeLeft) {
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}
	}
	
	public void OnLevelWasLoaded(int level){
		// Each scene except the game scene stops coroutines, which ends a running countdown before
		// it can set the error flag. Start plays looping clip 1 at quarter volume, and rules, more
		// and question play clip 2 the same way. The game scene stops the music and sets full
		// volume with no looping, so the end sounds play once.
		switch (level) {
		case INTRO_SCENE:
			StopAllCoroutines();
			_mainCamera.backgroundColor = START_BACKGROUND;
			break;
		case START_SCENE:
			StopAllCoroutines();
			_mainCamera.backgroundColor = GAME_BACKGROUND;
			SoundManager.GetSoundManager().SetVolume(0.25f);
			SoundManager.GetSoundManager().SetLoopSource(true);
			SoundManager.GetSoundManager().PlayClipFromList(1);
			break;
		case RULES_SCENE:
			StopAllCoroutines();
			_mainCamera.backgroundColor = GAME_BACKGROUND;
			SoundManager.GetSoundManager().SetVolume(0.25f);
			SoundManager.GetSoundManager().SetLoopSource(true);
			SoundManager.GetSoundManager().PlayClipFromList(2);
			break;
		case MORE_SCENE:
			StopAllCoroutines();
			_mainCamera.backgroundColor = GAME_BACKGROUND;
			SoundManager.GetSoundManager().SetVolume(0.25f);
			SoundManager.GetSoundManager().SetLoopSource(true);
			SoundManager.GetSoundManager().PlayClipFromList(2);
			break;
		case QUESTION_SCENE:
			StopAllCoroutines();
			_mainCamera.backgroundColor = GAME_BACKGROUND;
			SoundManager.GetSoundManager().SetVolume(0.25f);
			SoundManager.GetSoundManager().SetLoopSource(true);
			SoundManager.GetSoundManager().PlayClipFromList(2);
			break;
		case GAME_SCENE:
			_mainCamera.backgroundColor = GAME_BACKGROUND;
			SoundManager.GetSoundManager().Stop();
			SoundManager.GetSoundManager().SetLoopSource(false);
			SoundManager.GetSoundManager().SetVolume(1);
			StartCoroutine("StartCountdown");
			break;
		default:
			// For any other index the EventSystem on this object is fetched once and kept across
			// loads.
			if(_eventSystem == null ){
				_eventSystem = GetComponent<EventSystem> ();
				DontDestroyOnLoad(_eventSystem);
			}
			_mainCamera.backgroundColor = GAME_BACKGROUND;
			break;
		}
	}

	/// <summary>
	/// Returns true when the object was added and false when it was already in the list.
	/// </summary>
	public bool AddElementToPool(Object obj){
		if (!_pooledElements.Contains (obj)) {
			_pooledElements.Add (obj);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns true only when the object was present and has been removed.
	/// </summary>
	public bool RemoveElementFromPool(Object obj){
		if (_pooledElements.Contains (obj))
		{
			_pooledElements.Remove(obj);
			return true;
		}
		
		return false;
	}
	
	public bool GetError(){
		return error;
	}
	
    public static GlobalManager GetGlobalManager(){
		return _instance;
	}


	/// <summary>
	/// Started by name, so StopAllCoroutines in OnLevelWasLoaded can cancel it. It subtracts each
	/// frame's time, so at 60 fps the 30 seconds take about 1800 frames.
	/// </summary>
	private IEnumerator StartCountdown() {
		remainingTime = COUNTDOWN_TIME;
		error = false;

		while (remainingTime > 0) {
			remainingTime -= Time.deltaTime;
			print(remainingTime);
			yield return 0;
		}

		error = true;

        // For example, soundIndex 2 plays clip E3 and then E3 + 1 ten seconds later.
        int soundIndex = Random.Range(0,5);
        int clipIndex = 0;
        switch (soundIndex)
        {
            case 0: clipIndex = E1; break;
            case 1: clipIndex = E2; break;
            case 2: clipIndex = E3; break;
            case 3: clipIndex = E4; break;
            case 4: clipIndex = E5; break;
            case 5: clipIndex = E6; break;
            default: break;
        }
        SoundManager.GetSoundManager().PlayClipFromList(clipIndex);
        // Index 4 (E5) plays alone. The others get a follow-up clip at clipIndex + 1 after ten
        // seconds.
        if (soundIndex != 4)
        {
            // A scene load that stops coroutines during this wait cancels the follow-up clip.
            yield return new WaitForSeconds(10);
            SoundManager.GetSoundManager().PlayClipFromList(clipIndex + 1);
        }
		print ("pene");
		yield return null;
	}

	private IEnumerator ErrorMode(){
		StartCoroutine ("ScreenShake");
		yield return 0;
	}

}
