/*
 * Plays each clip through one shared AudioSource, made on a new "Sound" object at first use.
 */
using UnityEngine;

namespace Assets.Scripts
{
	public static class Sound
	{
		private static AudioSource _source;

		public static void PlaySound(AudioClip clip)
		{
			if (_source == null)
			{
				_source = new GameObject("Sound").AddComponent<AudioSource>();
			}
			_source.PlayOneShot(clip);
		}
	}
}
