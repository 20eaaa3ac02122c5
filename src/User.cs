/*
 * Hides its object once GlobalManager reports that the countdown ran out. Audio tags map to clip
 * index tag + 3.
 */
using UnityEngine;

public class User : MonoBehaviour {

	public void Update(){
		if (GlobalManager.GetGlobalManager ().GetError ())
			gameObject.SetActive (false);
	}

	public void PlayAudio(int tag){
		SoundManager.GetSoundManager ().PlayClipFromList (tag + 3);
	}

}
