/*
 * Extension methods that play or stop an AudioSource as background music or as a sound effect.
 * Each call reads the enable flags and volumes from SoundManager.instance, so a settings change
 * takes effect the next time a clip is played. Background music always loops, and the
 * AudioClipInfor sound effect never loops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class AudioSourceExtensions
{
    static Dictionary<AudioSource, IEnumerator> coroutines = new Dictionary<AudioSource, IEnumerator>();
    public static void PlayBGM(this AudioSource audioSource, AudioClipInfor info)
    {
        // With music disabled the source is stopped, so turning music off takes effect on the next
        // PlayBGM call.
        if (!SoundManager.instance.BackgroundMusicEnable)
        {
            audioSource.Stop();
            return;
        }

        // Asking for the clip that is already playing returns early, so the track does not restart
        // from the beginning.
        if (audioSource.clip == info.Clip && audioSource.isPlaying)
        {
            return;
        }

        audioSource.clip = info.Clip;
        audioSource.volume = SoundManager.instance.BackgroundVolume;
        audioSource.loop = true;
        audioSource.Play();
    }

    public static void PlaySE(this AudioSource audioSource, AudioClipInfor info)
    {
        var volume = SoundManager.instance.SoundEffectVolume;
        if (!SoundManager.instance.SoundEffectEnable)
            return;
        audioSource.volume = volume;
        audioSource.loop = false;
        audioSource.clip = info.Clip;
        audioSource.Play();
    }

    public static void PlaySE(this AudioSource audioSource, AudioClip clip, bool loop = false)
    {
        // A null clip or disabled effects makes this a no-op. Here the caller chooses the loop
        // flag, and StopSELoop ends a looping effect.
        if (!SoundManager.instance.SoundEffectEnable || clip == null)
            return;
        audioSource.volume = SoundManager.instance.SoundEffectVolume;
        audioSource.loop = loop;
        if (audioSource.clip != clip)
        {
            audioSource.clip = clip;
        }
        audioSource.Play();
    }

    public static void StopSELoop(this AudioSource audioSource)
    {
        // Clearing loop before Stop leaves the source non-looping for any later Play.
        audioSource.loop = false;
        audioSource.Stop();
    }

    
}
