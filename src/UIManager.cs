/*
 * Finds UI widgets by object name and acts on the scene index held by SceneManager. In the intro
 * scene it hides the logo and texts, then a timed splash coroutine reveals them and loads the
 * start scene. In the start scene it wires the four menu buttons to a click sound and a scene
 * load. The splash starts ResizeLogo and ShakeFonts, which run alongside it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {
	
	/// <summary>
	/// Seconds that ShakeFonts keeps moving the two texts.
	/// </summary>
	private const float SHAKE_TIME = 2;
	
	private const int INTRO_SCENE = 0;
	private const int START_SCENE = 1;
	private const int RULES_SCENE = 2;
	private const int MORE_SCENE = 3;
	private const int QUESTION_SCENE = 4;
	private const int GAME_SCENE = 5;
	
	/* TEMPUI WIDGETS */
	private Canvas _UICanvas; // Canvas to render to screen
	private Text _UIAlphaLabel;
	
	/* UI WIDGETS ON MAIN MENU */
	private Text _UINameText1;
	private Text _UINameText2;
	private Text _UINameText3;
	private Text _UIAuthorText;
	private Image _UILogo; // Image of Logo
	private Button _UIPlayButton;
	private Button _UIRulesButton;
	private Button _UIQuestionButton;
	private Button _UIMoreButton;
	
	/// <summary>
	/// Static, so it is shared by every instance; it is only read and written through the
	/// accessors.
	/// </summary>
	private static bool isPlaying = false;

	private static UIManager _instance = null;
	
	/* MONOBEHAVIOUR METHODS */
	public void Awake() {		
		// Fetching some needed widgets
		Canvas[] canvasWidgets = GameObject.FindObjectsOfType<Canvas>();
		// If several canvases are named TempUI, the last match wins.
		for(int i = 0; i < canvasWidgets.Length; ++i) {
			if(canvasWidgets[i].name == "TempUI") {	
				_UICanvas = canvasWidgets[i];
			}
		}
		
		if(_instance == null) {
			_instance = this;
		} else if(_instance != this) {
			Destroy(gameObject);
		}
		DontDestroyOnLoad(gameObject);
		
		Text[] textWidgets = GameObject.FindObjectsOfType<Text>();
		// Texts are matched by exact object name; a name that is not found leaves its field null.
		for(int i = 0; i < textWidgets.Length; ++i) {
			if(textWidgets[i].name == "NameText1"){
				_UINameText1 = textWidgets[i];
			}
			if(textWidgets[i].name == "NameText2"){
				_UINameText2 = textWidgets[i];
			}
			if(textWidgets[i].name == "NameText3"){
				_UINameText3 = textWidgets[i];
			}else if( textWidgets[i].name == "AuthorText"){
				_UIAuthorText = textWidgets[i];
			}
		}

		// The logo and texts are hidden so that SplashScreenBehaviour can reveal them in order.
		// FindObjectOfType<Image> takes whichever Image Unity returns first.
		if (SceneManager.GetSceneManager().GetCurrentScene() == INTRO_SCENE) {// Only in intro
			_UILogo = FindObjectOfType<Image>();
			_UILogo.gameObject.SetActive(false);
			_UINameText1.gameObject.SetActive(false);
			_UINameText2.gameObject.SetActive(false);
			_UINameText3.gameObject.SetActive(false);
			_UIAuthorText.gameObject.SetActive(false);
		} else if (SceneManager.GetSceneManager().GetCurrentScene() == START_SCENE) {
			// Buttons are matched by exact name, and each listener plays the click sound before
			// loading its scene.
			Button[] buttonWidgets = GameObject.FindObjectsOfType<Button>();
			for(int i = 0; i < buttonWidgets.Length; ++i) {
				if(buttonWidgets[i].name == "PlayButton")				
					_UIPlayButton = buttonWidgets[i];
				if(buttonWidgets[i].name == "RulesButton")				
					_UIRulesButton = buttonWidgets[i];
				
				if(buttonWidgets[i].name == "?Button")				
					_UIQuestionButton = buttonWidgets[i];
				
				if(buttonWidgets[i].name == "MoreButton")				
					_UIMoreButton = buttonWidgets[i];
			}
			
			_UIPlayButton.onClick.AddListener(delegate { 
				SoundManager.GetSoundManager().ButtonSound();
				SceneManager.GetSceneManager().Load(GAME_SCENE); 
			});
			_UIMoreButton.onClick.AddListener(delegate { 
				SoundManager.GetSoundManager().ButtonSound();
				SceneManager.GetSceneManager().Load(MORE_SCENE); 
			});
			_UIQuestionButton.onClick.AddListener(delegate { 
				SoundManager.GetSoundManager().ButtonSound();
				SceneManager.GetSceneManager().Load(QUESTION_SCENE); 
			});
			_UIRulesButton.onClick.AddListener(delegate { 
				SoundManager.GetSoundManager().ButtonSound();
				SceneManager.GetSceneManager().Load(RULES_SCENE); 
			});
		}
	}  

	public void Start () {
		// Takes whichever Text Unity returns first.
		_UIAlphaLabel = FindObjectOfType<Text>();

		if (!GlobalManager.GetGlobalManager ().AddElementToPool (gameObject)) {
			print("Objeto ya en pool");
		}
		// The TempUI canvas and this label persist across scene loads.
		DontDestroyOnLoad (_UICanvas);
		DontDestroyOnLoad (_UIAlphaLabel);

		// The splash runs only when the intro scene is current.
		if (SceneManager.GetSceneManager ().GetCurrentScene () == INTRO_SCENE) {
			StartCoroutine("SplashScreenBehaviour");
		}
	}
	
	/// <summary>
	/// Timeline in seconds: 0 plays clip 0, 1 shows the logo, 3 starts growing it, 5 shows
	/// NameText1 and starts the two-second shake, 8 shows the author text, and 11 loads the start
	/// scene.
	/// </summary>
	public IEnumerator SplashScreenBehaviour(){
		SoundManager.GetSoundManager ().PlayClipFromList (0);
		yield return new WaitForSeconds (1);
		_UILogo.gameObject.SetActive(true);
		yield return new WaitForSeconds(2);
		StartCoroutine("ResizeLogo");
		yield return new WaitForSeconds(2);
		_UINameText1.gameObject.SetActive(true);
		StartCoroutine("ShakeFonts");
		yield return new WaitForSeconds(3);
		_UIAuthorText.gameObject.SetActive(true);
		yield return new WaitForSeconds(3);
		SceneManager.GetSceneManager().Load(START_SCENE);
	}
	
	/// <summary>
	/// Each frame the scale grows by a fraction equal to the frame time, so growth is roughly
	/// exponential: from 1 it reaches 8 in about 2.1 seconds. It stops when either axis reaches 8,
	/// then snaps to maxScale. A scale of zero never grows.
	/// </summary>
	public IEnumerator ResizeLogo(){
		Vector3 maxScale = new Vector3(8, 8);
		while(_UILogo.transform.localScale.x < maxScale.x &&
		      _UILogo.transform.localScale.y < maxScale.y){
			_UILogo.transform.localScale += _UILogo.transform.localScale * Time.deltaTime;
			yield return 0;
		}
		_UILogo.transform.localScale = maxScale;
	}
	
	public IEnumerator ShakeFonts(){
		// Original positions are saved so that each jitter stays within two units of them rather
		// than drifting.
		Vector3 text2Position = _UINameText2.transform.position;
		Vector3 text3Position = _UINameText3.transform.position;
		float currentTime = 0;
		while(currentTime < SHAKE_TIME){
			currentTime += Time.deltaTime;
			
			_UINameText2.gameObject.SetActive(!_UINameText2.gameObject.activeSelf);
			_UINameText2.transform.position = new Vector3(Random.Range(text2Position.x-2, text2Position.x+2), 
			                               				  Random.Range(text2Position.y-2, text2Position.y+2) );
			
			_UINameText3.gameObject.SetActive(!_UINameText2.gameObject.activeSelf);
			_UINameText3.transform.position = new Vector3(Random.Range(text3Position.x-2, text3Position.x+2), 
			                                              Random.Range(text3Position.y-2, text3Position.y+2) );
			// Waiting for the physics step ties the flicker rate to the fixed timestep instead of
			// the frame rate.
			yield return new WaitForFixedUpdate();
		}
		// Both texts end hidden once SHAKE_TIME has passed.
		_UINameText2.gameObject.SetActive(false);
		_UINameText3.gameObject.SetActive (false);

		yield return null;
	}



	/// <summary>
	/// Loads the start scene directly, skipping the splash.
	/// </summary>
	public void Test(){
		SceneManager.GetSceneManager ().Load (START_SCENE);
	}

	public void Update(){
		if (isPlaying) {
		}
	}
	
	/* PROPERTIES */

	public static UIManager GetUIManager(){
		return _instance;
	}
	
	public bool GetIsPlaying() {
		return isPlaying;
	}

	public void SetIsPlaying(bool playing) {
		isPlaying = playing;
	}
}
