/*
 * Button handler that logs a URL, plays the click sound, then opens the URL.
 */
using UnityEngine;

public class OnlineContent : MonoBehaviour {

	public void WebAddress(string url){
		print (url);
		SoundManager.GetSoundManager ().ButtonSound ();
		Application.OpenURL (url);
	}
}
