/*
 * Persistent singleton that owns two audio sources. The first plays clips from lAudioClips by
 * index for music and effects, and the second plays buttonClip. Other components reach it through
 * GetSoundManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {

	private static SoundManager _instance;

	private AudioSource efxSource;
	private AudioSource buttonSource;

	public List<AudioClip> lAudioClips;

	public AudioClip buttonClip;
	
	public void Awake(){
		if (_instance == null) {
			_instance = this;
		} else if (_instance != this) {
			Destroy (gameObject);
		}
		
		DontDestroyOnLoad (gameObject);
	}

	public void Start(){
		// Sources are assigned by their position in the FindObjectsOfType result, and any beyond
		// the second are ignored. With fewer than two, the missing field stays null.
		AudioSource[] sources = FindObjectsOfType<AudioSource> ();
		for (int i = 0; i < sources.Length; i++) {
			if(i ==0) {
				efxSource = sources[i];
				efxSource.volume = 0.25f;
				efxSource.loop = true;
			}
			if(i == 1){
				buttonSource = sources[i];
				buttonSource.clip = buttonClip;
			}
		}

		if (!GlobalManager.GetGlobalManager ().AddElementToPool (gameObject)) {
			print("Objeto ya en pool");
		}
	}
	
	public void SetVolume(float value){
		efxSource.volume = value;
	}

	public static SoundManager GetSoundManager(){
		return _instance;
	}

	/// <summary>
	/// An index outside lAudioClips throws before anything plays.
	/// </summary>
	public void PlayClipFromList(int index){
		efxSource.clip = lAudioClips[index];
		efxSource.Play ();
	}

	public void SetLoopSource(bool value){
		efxSource.loop = value;
	}

	public void ButtonSound(){
		buttonSource.Play ();
	}

	public void Stop(){
		efxSource.Stop ();
	}
}
