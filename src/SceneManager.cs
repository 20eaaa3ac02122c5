/*
 * Persistent singleton that loads scenes by build index and remembers the current and previous
 * index. GlobalManager's back key and UIManager's scene checks read these indices.
 */
using UnityEngine;

public class SceneManager : MonoBehaviour {

	private static SceneManager _instance;
	
	private int currentScene, previousScene;
	
	public void Awake(){
		currentScene = 0;
		
		if (_instance == null) {
			_instance = this;
		} else if (_instance != this) {
			Destroy (gameObject);
		}
		
		DontDestroyOnLoad (gameObject);
	}

	public void Start(){
		GlobalManager.GetGlobalManager ().AddElementToPool (gameObject);
		Screen.orientation = ScreenOrientation.LandscapeLeft;
	}

	public void Load(int scene){
		// The indices are updated after the load request. For example, Load(2) while in scene 1
		// leaves current 2 and previous 1.
		Application.LoadLevel (scene);
		previousScene = currentScene;
		currentScene = scene;
		
		print (currentScene.ToString ());
	}

	public int GetCurrentScene(){
		return currentScene;
	}

	public int GetPreviousScene(){
		return previousScene;
	}

	public static SceneManager GetSceneManager(){
		return _instance;
	}
}
