/*
 * Keeps a few saved settings in memory on top of the Persistence base class, writing each change
 * through SetInt and reading values back with GetInt in Load. Awake runs the base Awake, registers
 * the first instance as the static Instance, and loads cleared stages, difficulty and the audio
 * mute bits. Audio mute is a bit field, with 1 for BGM and 2 for SFX.
 */
using UnityEngine;

public class SquaishPersistence : Persistence
{
	private const string KEY_CLEARED_TUTORIAL = "clearedTutorial";
	private const string KEY_CLEARED_STAGES = "clearedStages";
	private const string KEY_LAST_PLAYED_STAGE = "lastPlayedStage";
	private const string KEY_DIFFICULTY = "difficulty";
	private const string KEY_AUDIO_MUTE = "audioMute";
	private const string KEY_SELECTED_CAT = "selectedCat";

	public const int TOTAL_STAGES = 1;

	private int clearedStages;
	private int difficulty;
	private int audioMute;

	private static SquaishPersistence instance;

	public SquaishPersistence ()
	{

	}

	/// <summary>
	/// The setter saves the value first and then updates the cached field.
	/// </summary>
	public int ClearedStages {
		get {
			return clearedStages;
		}
		set {
			SetInt (KEY_CLEARED_STAGES, value);
			clearedStages = value;
		}
	}

	public int AudioMute {
		set {
			SetInt (KEY_AUDIO_MUTE, value);
			audioMute = value;
		}

		get {
			return audioMute;
		}
	}

	public static SquaishPersistence Instance {
		get {
			return instance;
		}
	}

	public override void Awake ()
	{
		base.Awake ();
		if (instance == false) {
			instance = this;
		}
		Load ();
	}

	/// <summary>
	/// Load the save data.
	/// </summary>
	public override void Load ()
	{
		clearedStages = GetInt (KEY_CLEARED_STAGES);

		difficulty = GetInt (KEY_DIFFICULTY);

		audioMute = GetInt (KEY_AUDIO_MUTE);
	}

	/// <summary>
	/// Sets the difficulty.
	/// </summary>
	public void SetDifficulty (int targetHard)
	{
		// Storage is written only when the difficulty actually changes.
		if (targetHard != difficulty) {
			difficulty = targetHard;
			SetInt (KEY_DIFFICULTY, difficulty);
		}
	}

	public void MuteBGM (bool muted)
	{
		SetMuteFlag (muted, 1);
	}

	public void MuteSFX (bool muted)
	{
		SetMuteFlag (muted, 2);
	}

	/// <summary>
	/// Example: with audioMute 1 (BGM muted), muting SFX gives 1 | 2 = 3, and unmuting BGM then
	/// gives 3 &amp; ~1 = 2. Every change goes through the AudioMute setter and is therefore saved.
	/// </summary>
	public void SetMuteFlag (bool muted, int flag)
	{
		if (muted) {
			AudioMute = audioMute | flag;
		} else {
			AudioMute = audioMute & ~flag;
		}
	}

	public void SetSelectCatId (int id)
	{
		SetInt (KEY_SELECTED_CAT, id);
	}

	/// <summary>
	/// The selected cat is not cached; it is read from storage on each call.
	/// </summary>
	public int GetSelectCatId ()
	{
		return GetInt (KEY_SELECTED_CAT);
	}
}
