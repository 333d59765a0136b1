using UnityEngine;

/// <summary>
/// Plays sound effects by key: the clip named as the key, on the scene's sound-effect source
/// (the one SettingScreen mutes).
/// </summary>
public class AudioPlayer : MonoBehaviour {
	static AudioPlayer instance;

	public AudioSource sfxSource;
	public AudioClip[] clips;

	void Awake() {
		instance = this;
	}

	public static void PlaySFX(string key, float delay = 0) {
		foreach (AudioClip clip in instance.clips) {
			if (clip.name == key) {
				instance.sfxSource.clip = clip;
				instance.sfxSource.PlayDelayed(delay);
				return;
			}
		}
	}

	public static void StopSFX() {
		instance.sfxSource.Stop();
	}
}
