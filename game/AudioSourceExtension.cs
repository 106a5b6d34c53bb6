using UnityEngine;
using System.Collections;

/// <summary>
/// Volume fades for an AudioSource. Each method is a coroutine for MonoBehaviour.StartCoroutine and
/// moves the volume a step every frame by Time.deltaTime, so a duration of 0.5 fades over half a
/// second.
/// </summary>
public static class AudioSourceExtension 
{
	/// <summary>
	/// Starts the source silent and fades it up to volume.
	/// </summary>
	public static IEnumerator PlayWithFadeIn(this AudioSource audioSource, float duration, float volume)
	{
		audioSource.volume = 0.0f;
		audioSource.Play();
		IEnumerator fade = audioSource.FadeSoundToValue(duration, volume);
		while (fade.MoveNext())
			yield return fade.Current;
	}

	/// <summary>
	/// Fades down to silence and pauses. The source is then left at volume, the level the next
	/// sound on it starts from, before onComplete runs.
	/// </summary>
	public static IEnumerator PauseWithFadeOut(this AudioSource audioSource, float duration, float volume, System.Action onComplete)
	{
		IEnumerator fade = audioSource.FadeSoundToValue(duration, 0.0f);
		while (fade.MoveNext())
			yield return fade.Current;
		audioSource.Pause();
		audioSource.volume = volume;

		if(onComplete != null){
			onComplete();
		}
	}

	public static IEnumerator FadeInSoundToValue(this AudioSource audioSource, float duration, float value)
	{
		return audioSource.FadeSoundToValue(duration, value);
	}

	public static IEnumerator FadeOutSoundToValue(this AudioSource audioSource, float duration, float value)
	{
		return audioSource.FadeSoundToValue(duration, value);
	}

	/// <summary>
	/// Moves from the current volume to value in a straight line and ends exactly on value.
	/// </summary>
	private static IEnumerator FadeSoundToValue(this AudioSource audioSource, float duration, float value)
	{
		float startVolume = audioSource.volume;
		for (float time = 0.0f; time < duration; time += Time.deltaTime)
		{
			audioSource.volume = Mathf.Lerp(startVolume, value, time / duration);
			yield return null;
		}
		audioSource.volume = value;
	}
}
