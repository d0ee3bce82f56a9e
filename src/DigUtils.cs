/*
 * Builds a non-looping, non-spatial AudioSource on the given object with a clip loaded from a
 * Resources path, silent until played.
 */
using UnityEngine;

public class DigUtils
{
		public static AudioSource CreateAudioSourceStatic(GameObject gameObject, string path)
		{
				AudioSource audioSource = gameObject.AddComponent<AudioSource>(); 
				audioSource.clip = Resources.Load(path) as AudioClip;
				audioSource.loop = false;
				audioSource.spatialBlend = 0f;
				audioSource.playOnAwake = false;
				return audioSource;
		}
}
