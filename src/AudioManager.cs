using UnityEngine;

/// <summary>
/// Music and sound effects, kept across scenes: a BGM channel, a special BGM channel and a sound
/// effect channel, each an AudioSource on this object; clips from Resources/Sound/.
/// </summary>
public class AudioManager : MonoBehaviour
{
	private static AudioManager _instance = null;
	public static AudioManager Instance { get { return _instance; } }

	private AudioSource bgmSource;
	private AudioSource specialBgmSource;
	private AudioSource sfxSource;

	private bool bgmMuted;
	private bool sfxMuted;
	/// <summary> The BGM volume that a fade up ends at. </summary>
	private float bgmVolume = 1f;

	// The BGM channel's volume fade, on real time so that it runs while the game is paused.
	private bool fading;
	private float fadeFrom, fadeTo, fadeStart, fadeDuration;

	void Awake()
	{
		if (_instance != null) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		_instance = this;

		bgmSource = gameObject.AddComponent<AudioSource>();
		specialBgmSource = gameObject.AddComponent<AudioSource>();
		sfxSource = gameObject.AddComponent<AudioSource>();
	}

	void Update()
	{
		if (!fading) return;
		float t = fadeDuration <= 0 ? 1f : (Time.realtimeSinceStartup - fadeStart) / fadeDuration;
		if (t >= 1) {
			t = 1;
			fading = false;
		}
		bgmSource.volume = fadeFrom + (fadeTo - fadeFrom) * t;
	}

	public bool BGMMuted {
		get { return bgmMuted; }
		set {
			bgmMuted = value;
			bgmSource.mute = value;
			specialBgmSource.mute = value;
		}
	}

	public bool IsBGMChannelPlaying {
		get { return bgmSource.isPlaying; }
	}

	AudioClip GetClip(string name)
	{
		AudioClip clip = Resources.Load<AudioClip>("Sound/" + name);
		if (clip == null) Debug.LogWarning("Sound missing: " + name);
		return clip;
	}

	public void PlaySfx(string name)
	{
		PlaySfx(name, 1f, 1f, 0f);
	}

	/// <summary>
	/// Plays a sound effect at once (pitch and delay are not applied).
	/// </summary>
	public void PlaySfx(string name, float volume, float pitch, float delay)
	{
		if (sfxMuted) return;
		AudioClip clip = GetClip(name);
		if (clip != null) sfxSource.PlayOneShot(clip, volume);
	}

	public void PreloadBgm(string name)
	{
		GetClip(name);
	}

	/// <summary>
	/// Plays name on the BGM channel, fading in over fadeSeconds (none when 0 or less), or at full
	/// volume with no fade on the special channel when special; delay is not applied.
	/// </summary>
	public void PlayBgm(string name, bool loop, float fadeSeconds, float delay, bool special)
	{
		AudioClip clip = GetClip(name);
		if (clip == null) return;
		AudioSource source = special ? specialBgmSource : bgmSource;
		source.Stop();
		source.clip = clip;
		source.loop = loop;
		source.mute = bgmMuted;
		if (special) {
			source.volume = 1f;
			source.Play();
			return;
		}
		bgmVolume = 1f;
		if (fadeSeconds > 0) {
			source.volume = 0f;
			StartFade(0f, bgmVolume, fadeSeconds);
		} else {
			fading = false;
			source.volume = bgmVolume;
		}
		source.Play();
	}

	/// <summary>
	/// Plays name on the BGM channel from silence up to volume over ms milliseconds (delay is not
	/// applied).
	/// </summary>
	public void FadeInBgm(string name, int ms, bool loop, float volume, int delay)
	{
		AudioClip clip = GetClip(name);
		if (clip == null) return;
		bgmSource.Stop();
		bgmSource.clip = clip;
		bgmSource.loop = loop;
		bgmSource.mute = bgmMuted;
		bgmSource.volume = 0f;
		bgmVolume = volume;
		StartFade(0f, volume, ms / 1000f);
		bgmSource.Play();
	}

	/// <summary>
	/// Fades the BGM channel down to silence (direction -1) or up to its volume (direction 1)
	/// over ms milliseconds (delay is not applied).
	/// </summary>
	public void ChangeBgmVolume(int ms, int direction, int delay)
	{
		StartFade(bgmSource.volume, direction < 0 ? 0f : bgmVolume, ms / 1000f);
	}

	void StartFade(float from, float to, float seconds)
	{
		fadeFrom = from;
		fadeTo = to;
		fadeDuration = seconds;
		fadeStart = Time.realtimeSinceStartup;
		fading = true;
	}

	/// <summary>
	/// Stops both BGM channels and plays name on the BGM channel; the same clip already playing
	/// goes on. fadeSeconds below 0 means no fade.
	/// </summary>
	public void StopAndPlayNewBgm(string name, bool loop, float fadeSeconds, float delay)
	{
		StopSpecialBgm();
		AudioClip clip = GetClip(name);
		if (clip != null && bgmSource.clip == clip && bgmSource.isPlaying) return;
		PlayBgm(name, loop, fadeSeconds, delay, false);
	}

	public void StopBgm()
	{
		fading = false;
		bgmSource.Stop();
	}

	public void StopSpecialBgm()
	{
		specialBgmSource.Stop();
	}

	public void PauseBgm()
	{
		bgmSource.Pause();
		specialBgmSource.Pause();
	}

	/// <summary>
	/// Goes on where PauseBgm stopped (restart is not applied).
	/// </summary>
	public void ResumeBgm(bool restart)
	{
		bgmSource.UnPause();
		specialBgmSource.UnPause();
	}

	public void MuteBgm(bool mute)
	{
		BGMMuted = mute;
	}

	public void MuteSfx(bool mute)
	{
		sfxMuted = mute;
		sfxSource.mute = mute;
	}
}
