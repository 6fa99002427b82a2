/*
 * Wraps AudioSource components in a pool of ten SMAudioSource entries on one persistent
 * GameObject, with a single SoundManager kept as the static instance. Start reserves one pool
 * entry for background music, which is checked about once a second and restarted with the next
 * track. Sounds load from Resources by path and play on the first entry that is neither playing
 * nor marked busy. Their volume comes from the global sound or music gain for the source type.
 */
using UnityEngine;

public class SMAudioSource
{
	public AudioSource audioSource;
	public AudioSourceType sourceType;
	public bool busy;


	/// <summary>
	/// busy marks an entry as reserved even while silent, so GetFreeSource skips it.
	/// </summary>
	public SMAudioSource( GameObject sourceOwner )
	{
		audioSource = sourceOwner.AddComponent<AudioSource>();
		audioSource.playOnAwake = false;
		sourceType = AudioSourceType.None;
		busy = false;
	}
}

public class SoundManager : MonoBehaviour
{
	private static SoundManager instance;
	
	private SMAudioSource[] sources;
	private SMAudioSource musicSource;
	
	private int sourceCount = 10;
	private int trackId;
	private float timeToUpdate;


    public static SoundManager GetInstance()
	{
		return instance;
	}

	public void Awake()
	{
		// A second copy destroys its whole GameObject and returns before creating any sources.
		if (instance != null && instance != this)
		{
			GameObject.Destroy(this.gameObject);
			return;
		}
		
		instance = this;


		sources = new SMAudioSource[sourceCount];
		for (int i = 0; i < sourceCount; i++)
		{
			sources[i] = new SMAudioSource(gameObject);
		}

		GameObject.DontDestroyOnLoad(gameObject);
	}

	public void Start()
	{
		timeToUpdate = 0.0f;
		trackId = 1;
		musicSource = GetFreeSource();
		// The music entry stays busy for good, so sound effects never take it; StopSources resets
		// its type but leaves busy set.
		musicSource.busy = true;
	}

	public void UpdateMusic()
	{
		// Music waits until Global.showedLogo is true, and tracks cycle background1, background2,
		// background1 and so on.
		if (!musicSource.audioSource.isPlaying && Global.showedLogo)
		{
			PlaySound("Sounds/background" + trackId.ToString(), musicSource, AudioSourceType.Music, false);
			trackId++;
			if (trackId > 2)
			{
				trackId = 1;
			}
		}
	}

	public void FixedUpdate()
	{
		// Counting down from 1.0 makes UpdateMusic run roughly once per second, not on every
		// physics step.
		timeToUpdate -= Time.deltaTime;
		if (timeToUpdate <= 0.0f)
		{
			timeToUpdate = 1.0f;
			UpdateMusic();
		}
	}

	public void SetVolume(float volumeValue, AudioSourceType sourceType)
	{		
		// Sets the raw value without the gain from GetVolume, unlike SetVolumeForSource.
		foreach (SMAudioSource source in sources)
		{
			if (source.sourceType == sourceType)
			{
				source.audioSource.volume = volumeValue;				
			}			
		}
	}

	public float GetVolume(AudioSourceType sourceType)
	{
		// Any type other than Sound or Music, including None, gets gain 1.
		float gain = 1;
		switch (sourceType)
		{
			case AudioSourceType.Sound:
				gain = Global.sfxGain;
				break;
			case AudioSourceType.Music:
				gain = Global.musicGain;
				break;
		}
		return gain;
	}

	public void StopSource(SMAudioSource source)
	{
		source.sourceType = AudioSourceType.None;
		source.audioSource.Stop();
		source.audioSource.clip = null;
		source.audioSource.loop = false;
	}

	public void StopSources(AudioSourceType sourceType)
	{
		foreach (SMAudioSource source in sources)
		{
			// Passing None stops every source in the pool.
			if ((source.sourceType == sourceType) || (sourceType == AudioSourceType.None))
			{
				StopSource(source);
			}
			
		}
	}

	public void SetVolumeForSource(SMAudioSource source, float value)
	{
		source.audioSource.volume = value*GetVolume(source.sourceType);
	}

	public SMAudioSource GetFreeSource()
	{
		foreach (SMAudioSource source in sources)
		{			
			if ((!source.audioSource.isPlaying) && (!source.busy))
			{
				return source;
			}
		}

		// Returns null when all ten entries are playing or busy; PlayClip then plays nothing and
		// its caller receives null.
		return null;

	}

	public bool Playing(string soundFile)
	{
		foreach (SMAudioSource source in sources)
		{
			if ((source.audioSource.clip) && (source.audioSource.clip.name == soundFile) &&
				(source.audioSource.isPlaying))
			{
				return true;
			}
		}

		return false;
	}

	public void StopSound(string soundFile)
	{
		foreach (SMAudioSource source in sources)
		{
			if ((source.audioSource.clip) && (source.audioSource.clip.name == soundFile))
			{
				StopSource(source);
				// Only the first source whose clip name matches is stopped.
				break;
			}
		}
	}

	public SMAudioSource PlaySound(string soundFile, AudioSourceType sourceType = AudioSourceType.Sound, bool looping = false)
	{
		// Returns null when the path does not load as an AudioClip.
		AudioClip aClip = Resources.Load(soundFile) as AudioClip;
		if (aClip)
		{
			return PlayClip(aClip, sourceType, looping);
		}
		else
		{
			return null;
		}
	}

	public void PlaySound(string soundFile, SMAudioSource aSource, AudioSourceType sourceType, bool looping)
	{
		AudioClip aClip = Resources.Load(soundFile) as AudioClip;
		if (aClip)
		{
			PlayClip(aClip, aSource, sourceType, looping);
		}
	}

	public void PlayClip(AudioClip aClip, SMAudioSource aSource, AudioSourceType sourceType, bool looping)
	{
		
		if ((aSource != null)
		    && (aClip))
		{
			aSource.sourceType = sourceType;
			aSource.audioSource.volume = GetVolume(sourceType);
			aSource.audioSource.clip = aClip;
			aSource.audioSource.loop = looping;
			aSource.audioSource.Play();
		}

	}

	public SMAudioSource PlayClip(AudioClip aClip, AudioSourceType sourceType, bool looping)
	{
		SMAudioSource source = GetFreeSource() as SMAudioSource;

		PlayClip(aClip, source, sourceType, looping);
		
		return source;
	}
}
