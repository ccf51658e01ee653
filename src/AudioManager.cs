/*
 * Sound management: load all sound and play
*/

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps one looping music source and a fixed pool of effect sources, all added to this GameObject,
/// plus clips preloaded by name.
/// </summary>
public class AudioManager : MonoBehaviour 
{
	
	/*
	 * 宣告變數
	 */
	
	// AudioSource 陣列
	private const byte MaxSound = 15;

	//primary music source object
    private AudioSource FMusic;
	// Music Resource Path
	private const string ResMusicPath = "02.Music";

	// Volume
	private float FVolume = 1.0f;

    // AudioSource Object Pool (For Effect)
	private AudioSource[] FSound = new AudioSource[MaxSound];
	// Sound Resource Path
	private const string ResSoundPath = "03.Sounds";

    //sound clip resource Lib
	private Dictionary<string, AudioClip> FSoundLib = new Dictionary<string, AudioClip>();
		
		
	/*
	 * 宣告函數
	 */
	
	void Awake()
	{
		// Sources are created before clips load; PlaySound relies on all three having run.
		InitMainMusic();
		InitAudioSource();
		InitAllSoundLib();
	}

	//Mute & UnMute
	public void Mute()
	{
		// Volume 0 also blocks new sounds, since both PlaySound methods return -1 at that volume.
		SetVolume(0.0f);
		StopMusic();
	}
	public void UnMute(){ SetVolume(1.0f); }
	
	public void SetVolume(float pVolume)
	{
		FVolume = pVolume;
		// Restarts the music from the start at the new volume; setting a volume therefore also
		// resumes music that was stopped.
		PlayMusic();
	}
	
	/******Music Management************/
	/*
	 * MainMusic Method
	 */

	 //helper-method :play music clip
	public void PlayMusic()
	{
        if (!FMusic) return;
		if (!FMusic.clip) return;
		// Only the music source takes FVolume; pooled effect sources keep their own volume.
		FMusic.volume = FVolume;

		FMusic.Play();
	}
	//helper-method:stop music clip
	public void StopMusic()
	{
        if (!FMusic) return;
		if (!FMusic.clip) return;
		FMusic.Stop();
	}
	//helper-method: pause music clip
	public void PauseMusic()
	{
        if (!FMusic) return;
		if (!FMusic.clip) return;
		FMusic.Pause();
	}

	/*
	 * Sound Method
	*/
	
	//	Play Sound
	public int PlaySound(string soundName)
	{
		// -1 means nothing was played: empty name, muted, clip not loaded or every source busy.
		if (soundName.Length == 0) return -1;
		if (FVolume == 0) return -1;
		
		AudioClip ac = FindSound(soundName);
		if (!ac) return -1;
		
		// Get Empty Object
		int EmptyAudioSourceIndex = GetEmptyAudioSource();
        if (EmptyAudioSourceIndex < 0) return -1;
		
		FSound[EmptyAudioSourceIndex].clip = ac;

        //guarantee loop
		if (!FSound[EmptyAudioSourceIndex].loop) FSound[EmptyAudioSourceIndex].loop = true;

		FSound[EmptyAudioSourceIndex].Play();

        return EmptyAudioSourceIndex;
	}

    // PlayOneShot Sound
    public int PlaySoundOneShot(string soundName)
    {
        if (soundName.Length == 0) return -1;
		if (FVolume == 0) return -1;
		
		
		AudioClip ac = FindSound(soundName);
		if (!ac) return -1;
		
		// Get Empty Object
		int EmptyAudioSourceIndex = GetEmptyAudioSource();
        if (EmptyAudioSourceIndex < 0) return -1;
		
		FSound[EmptyAudioSourceIndex].clip = ac;

        //guarantee play once
		if (FSound[EmptyAudioSourceIndex].loop) FSound[EmptyAudioSourceIndex].loop = false;

        FSound[EmptyAudioSourceIndex].Play();

        return EmptyAudioSourceIndex;
    }
	
	//stop specified sound objec
	public void StopSound(int aIdx)
	{
		// The index is not range-checked; it must come from a play call's return value.
		if (!FSound[aIdx] || !FSound[aIdx].clip || !FSound[aIdx].isPlaying) return;
		FSound[aIdx].Stop();	
	}
	
	//stop all sound object
	public void StopAllSound()
	{
		//stop all sound effect,not including music MainMusic
		for (int i = 0; i < FSound.Length; ++i)
		{
			if(FSound[i].clip && FSound[i].clip && FSound[i].isPlaying)
			{
				FSound[i].Stop();
			}
		}
	}
	
	/*
	 * Main Music Method
	 */  
	
	public void InitMainMusic()
	{        
        //Only init once
        if (FMusic) return;

		// Set Play On
		FMusic = gameObject.AddComponent<AudioSource>();
		FMusic.playOnAwake = false;

		// Loop audio
		FMusic.loop = true;
	}
	
	// Set a Music file to main music，and return whether this music successful registed
	public bool SetAndMainMusic(string musicName)
	{
        
        //guarantee to finally have music object
        if (!FMusic) InitMainMusic();

		// The same clip name returns false without replaying, as does a failed load.
		if (FMusic.clip && FMusic.clip.name == musicName)
        {
            //the same music: not to set and replay
			return false;
        }
	
		// Loadd Music
		FMusic.clip = Resources.Load(ResMusicPath + "/" + musicName, typeof(AudioClip)) as AudioClip;

		// Not Found
		if (!FMusic.clip)
		{
			return false;
		}
		return true;
	}
	
	public void DelMainMusic()
	{
		if (!FMusic) return;		//only Del
		FMusic.clip = null;
	}
	
	/*
	 * Sound Method
	*/
	//Init [] sound source
	public void InitAudioSource()
	{
        //sure to have 15 sound sources
		for (byte i = 0; i < MaxSound; ++i)
		{
			// Set AudioSource Class
			FSound[i] = gameObject.AddComponent<AudioSource>();

			// Set Play On Off
			FSound[i].playOnAwake = false;

			// Set Not Loop
			FSound[i].loop = false;
		}
	}
	
	//*****Sound-Library Management*****
	
	// Get Index Of Empty AudioSource
	//note : player can't use this function directly
	private int GetEmptyAudioSource()
	{
		for (byte i = 0; i < FSound.Length; ++i)
		{
            // A source is free if it has no clip or its clip has stopped; a looping sound stays
            // busy until StopSound.
            if ((FSound[i] != null)&&(!FSound[i].clip || (FSound[i].clip && !FSound[i].isPlaying)))
            { 
                return i; 
            }	
		}
		return - 1;
	}
	
	// Load All Sound
	public void InitAllSoundLib()
	{
		ClearSoundLib();
		
		// Load All File
		Object[] paObjects = Resources.LoadAll(ResSoundPath, typeof(AudioClip));
		Debug.Log("Sound Number: " + paObjects.Length);
		
		// Not Found File
		if(paObjects.Length <= 0) { return; }

		// Load AudioClip File
		foreach(AudioClip ac in paObjects)
		{
			// Add throws if two clips share a name.
			FSoundLib.Add(ac.name, ac);
		}

	}
	
	// Clear All Sound
	public void ClearSoundLib()
	{
		if (FSoundLib.Count == 0)
			return;
		
		FSoundLib.Clear();
	}
	
	
	// List All Sound Name
	public void ListSound()
	{
		if (FSoundLib.Count <= 0)
		{
			return;
		}

		foreach(AudioClip ac in FSoundLib.Values)
		{
			Debug.Log(ac.name);
		}
	}
	
	// Find Sound
	public AudioClip FindSound(string aName)
	{
		if(FSoundLib.Count <= 0) { return null; }
		if(FSoundLib.ContainsKey(aName) == false) { return null; }
		
		return FSoundLib[aName];
	}
    
}
