/*
 * A serializable holder that pairs a set of clips with a pool name.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioClips {
	public AudioClip[] clips;
	public string poolName = string.Empty;
}
