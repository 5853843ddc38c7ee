using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Battle audio: one looping music source, pooled sound sources, and other sources registered by
/// cars (nitrogen). All follow the volume from the save's musicValue.
/// </summary>
public class MusicManager : CInstance<MusicManager>
{
    AudioSource MusicPlayer;
    List<AudioSource> SoundPlayers = new List<AudioSource>();
    List<AudioSource> OtherPlayers = new List<AudioSource>();
    float Volume = 1f;
    bool IsPause;

    /// <summary>
    /// Prepares the music source for a new battle and takes the saved volume.
    /// </summary>
    public void OpenMusic()
    {
        if (MusicPlayer == null)
        {
            MusicPlayer = gameObject.AddComponent<AudioSource>();
        }
        MusicPlayer.loop = true;
        IsPause = false;
        Volume = CInstance<DataManager>.GetInstance().playerData.musicValue;
    }

    /// <summary>
    /// Applies the saved volume to every source.
    /// </summary>
    public void OpenMusicSetting()
    {
        ChangeVolume(CInstance<DataManager>.GetInstance().playerData.musicValue);
    }

    public void PlayMusic(AudioClip clip)
    {
        if (MusicPlayer == null)
        {
            OpenMusic();
        }
        MusicPlayer.Stop();
        MusicPlayer.clip = clip;
        MusicPlayer.volume = Volume;
        if (clip != null && !IsPause)
        {
            MusicPlayer.Play();
        }
    }

    /// <summary>
    /// Plays on a free pooled source, adding one when all are busy.
    /// </summary>
    public void PlaySound(AudioClip clip, bool isLoop)
    {
        AudioSource player = null;
        foreach (AudioSource source in SoundPlayers)
        {
            if (!source.isPlaying)
            {
                player = source;
                break;
            }
        }
        if (player == null)
        {
            player = gameObject.AddComponent<AudioSource>();
            SoundPlayers.Add(player);
        }
        player.clip = clip;
        player.loop = isLoop;
        player.volume = Volume;
        player.Play();
    }

    /// <summary>
    /// Pauses the music and every sound, or resumes the music.
    /// </summary>
    public void ChangeMusicState(bool isPause)
    {
        IsPause = isPause;
        foreach (AudioSource source in _AllPlayers())
        {
            if (isPause)
            {
                source.Pause();
            }
        }
        if (!isPause && MusicPlayer != null && MusicPlayer.clip != null)
        {
            MusicPlayer.Play();
        }
    }

    public void StopMusic()
    {
        foreach (AudioSource source in _AllPlayers())
        {
            source.Stop();
        }
    }

    public void AddOtherPlayer(AudioSource source)
    {
        if (!OtherPlayers.Contains(source))
        {
            OtherPlayers.Add(source);
        }
        source.volume = Volume;
    }

    /// <summary>
    /// Forgets the registered sources; their cars are gone after a battle.
    /// </summary>
    public void DestroyOtherPlayersCache()
    {
        OtherPlayers.Clear();
    }

    public void ChangeVolume(float volume)
    {
        Volume = volume;
        foreach (AudioSource source in _AllPlayers())
        {
            source.volume = volume;
        }
    }

    List<AudioSource> _AllPlayers()
    {
        List<AudioSource> all = new List<AudioSource>();
        if (MusicPlayer != null)
        {
            all.Add(MusicPlayer);
        }
        foreach (AudioSource source in SoundPlayers)
        {
            all.Add(source);
        }
        foreach (AudioSource source in OtherPlayers)
        {
            if (source != null)
            {
                all.Add(source);
            }
        }
        return all;
    }
}
