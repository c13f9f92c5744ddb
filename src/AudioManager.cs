/*
 * Plays the game's audio. Background music runs on one AudioSource, picked by name or list index.
 * Sound effects are grouped, and each group has its own AudioSource, clip list and optional random
 * pitch. Mixer volumes are set through exposed parameters. Fades act only on the background source
 * and share the _current coroutine slot, so starting a fade first stops any fade still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

[Serializable]
public class AudioClipGroup
{
	public string GroupName = "No Name";
	public bool RandomPitch;
	public AudioSource AudioSource;
	public List<AudioClip> ClipList;
}

public class AudioManager : Manager<AudioManager>
{
	public AudioSource BgmAudioSource;
	public List<AudioClip> BgmList;
	public List<AudioClipGroup> SfxList;
	public AudioMixer MasterMixer;

	/// <summary>
	/// The running fade coroutine, or null once a fade reaches its target; a new fade uses it to
	/// cancel the old one.
	/// </summary>
	private Coroutine _current;
	
	public void FadeInAudio()
	{
		if (_current != null)
		{
			StopCoroutine(_current);
		}

		_current = StartCoroutine(FadeAudioEnumerator(true));
	}
	
	public void FadeOutAudio()
	{
		if (_current != null)
		{
			StopCoroutine(_current);
		}
		
		_current = StartCoroutine(FadeAudioEnumerator(false));
	}

	private IEnumerator FadeAudioEnumerator(bool value)
	{
		float target;

		if (value)
		{
			target = 1;
		}
		else
		{
			target = 0;
		}

		// Steps the volume by 0.1 every 0.1 s until it is within 0.01 of the target, so a fade
		// from 0 to 1 takes about ten steps, roughly one second.
		while (Math.Abs(BgmAudioSource.volume - target) > 0.01f)
		{
			yield return new WaitForSeconds(0.1f);
			BgmAudioSource.volume += value ? 0.1f : -0.1f; 
		}

		_current = null;
	}
	
    public void PlayBgm(string bgmName)
    {
	    foreach (var bgm in BgmList)
	    {
		    // Case-sensitive substring match on the clip name, e.g. "Menu" matches a clip named
		    // "MainMenu"; the first match in list order wins, and no match plays nothing.
		    if (bgm.name.Contains(bgmName))
		    {
			    PlayBgm(BgmList.IndexOf(bgm));
			    break;
		    }
	    }
    }
    public void PlayBgm(int index)
    {
	    // Returning when the clip is already assigned keeps a repeated request from restarting the
	    // track.
	    if (BgmAudioSource.clip == BgmList[index])
	    {
		    return;
	    }

	    BgmAudioSource.clip = BgmList[index];
        BgmAudioSource.Play();
    }

    [Obsolete("Use PlaySfx(groupIndex, pitch, index);", true)]
    public void PlaySfx(string sfxname)
    {
        var groupIndex = 0;
        var index = 0;
        
        foreach (var clipGroup in SfxList)
        {
            foreach (var clip in clipGroup.ClipList)
            {
                if (sfxname == clip.name)
                {
                    PlaySfx(groupIndex, index);
                    return;
                }

                index += 1;
            }

            groupIndex += 1;
        }
    }
    
    public void PlaySfx(int groupIndex, int index = -1)
    {
	    // -1 picks a random clip; the int overload of Random.Range excludes its maximum, so the
	    // result is always a valid index.
	    if (index == -1)
	    {
		    index = UnityEngine.Random.Range(0, SfxList[groupIndex].ClipList.Count);
	    }

		var audioSource = SfxList[groupIndex].AudioSource;
		
	    if (audioSource.loop)
	    {
		    audioSource.loop = false;
		    audioSource.Stop();
	    }

	    // Pitch goes through the PitchParameter of the mixer behind the group's source: a random
	    // value from 0 to 1 for groups with RandomPitch, otherwise 1.
	    audioSource.outputAudioMixerGroup.audioMixer.SetFloat("PitchParameter",
		    SfxList[groupIndex].RandomPitch ? UnityEngine.Random.Range(0f, 1f): 1f);
		
	    audioSource.PlayOneShot(SfxList[groupIndex].ClipList[index]);
    }

    public void SetSfxVolume(float volume)
    {
	    MasterMixer.SetFloat("SfxVolume", volume);
    }

    public void SetBgmVolume(float volume)
    {
	    MasterMixer.SetFloat("BgmVolume", volume);
    }
}
