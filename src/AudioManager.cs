/*
 * Plays the game's sound effects and music through four AudioSource components on the same
 * GameObject, each given one role in Awake. Music runs on one source whose clip changes through
 * fade-in and crossfade coroutines, while effects go to the other three. PauseGameSounds records
 * which sources were playing so that PlayPausedSounds can start only those again. PlayBeginSound
 * plays the intro once and then schedules the slow music to start when the intro ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class AudioManager : MonoBehaviour
{
    public AudioClip AchievementUnlockedSound;
    public AudioClip LevelCompleteSound;
    public AudioClip ChickenCoup_GameOverSound;
    public AudioClip ChickenCoup_HighScoreSound;
    public AudioClip GameBegin;
    public AudioClip GameMusicSlow;
    public AudioClip GameMusicMedium;
    public AudioClip GameMusicHigh;
    public AudioClip ChickenBombSound;
    /// <summary>
    /// Filled by Awake from the first four AudioSource components, in component order.
    /// </summary>
    AudioSource SpawnMangAndGameAS;
    AudioSource PlayerContAS;
    AudioSource AchievementsAS;
    AudioSource ChickenAS;
    /// <summary>
    /// Sources that were playing when PauseGameSounds last ran; PlayPausedSounds empties it.
    /// </summary>
    List<AudioSource> PausedSounds = new List<AudioSource>();
    void Awake()
    {
        // GetComponents returns components in their order on the GameObject, so that order decides
        // each source's role; fewer than four makes the indexing below throw.
        AudioSource[] sources = this.gameObject.GetComponents<AudioSource>();
        SpawnMangAndGameAS = sources[0];
        PlayerContAS = sources[1];
        AchievementsAS = sources[2];
        ChickenAS = sources[3];
        SpawnMangAndGameAS.volume = 0.7f;
        SpawnMangAndGameAS.loop = true;
        PlayerContAS.volume = 0.7f;
        PlayerContAS.loop = false;
        AchievementsAS.volume = 0.7f;
        AchievementsAS.loop = false;
        ChickenAS.volume = 0.7f;
        ChickenAS.loop = false;
    } // end Awake()
    void Start()
    {
        // AudioListener.pause is a static global, so a pause left set earlier would otherwise keep
        // all audio silent.
        AudioListener.pause = false;
    } // end Start()
    //*****************************
    // PAUSE ALL GAME SOUNDS
    public void PauseGameSounds()
    {
        AudioListener.pause = true;
        // A fresh list replaces the record of any earlier pause.
        PausedSounds = new List<AudioSource>();
        if (SpawnMangAndGameAS == null)
            return;
        if (SpawnMangAndGameAS.isPlaying)
        {
            PausedSounds.Add(SpawnMangAndGameAS);
            SpawnMangAndGameAS.Pause();
        }
        if (PlayerContAS.isPlaying)
        {
            PausedSounds.Add(PlayerContAS);
            PlayerContAS.Pause();
        }
        if (AchievementsAS.isPlaying)
        {
            PausedSounds.Add(AchievementsAS);
            AchievementsAS.Pause();
        }
        if (ChickenAS.isPlaying)
        {
            PausedSounds.Add(ChickenAS);
            ChickenAS.Pause();
        }

    } // end PauseGameSounds()
    //******
    public void PlayPausedSounds()
    {
        AudioListener.pause = false;
        // Only the sources recorded by PauseGameSounds are played again.
        foreach (AudioSource aso in PausedSounds)
        {
            aso.Play();
        }

        // Emptying the list makes a second call start nothing.
        PausedSounds.Clear();
    }
    //****************************
    public void PlayChickenSound(AudioClip sound)
    {
        // One source serves every chicken sound, so a new call replaces whatever chicken clip is
        // playing.
        ChickenAS.clip = sound;
        ChickenAS.Play();
    }

    //*************************
    // ACHIEVEMENT UNLOCKED SOUND
    //*************************
    public void PlayAchievementUnlockedSound()
    {
        AchievementsAS.clip = AchievementUnlockedSound;
        AchievementsAS.Play();
    }
    //***************************
    // BOMB SOUND // AUDIOSOUCE: PlayerController
    //***************************
    public void PlayBombSound()
    {
        PlayerContAS.clip = ChickenBombSound;
        PlayerContAS.Play();
    }

    //*************************
    // BEGINNING SOUNDS
    //*************************
    public void PlayBeginSound()
    {
        // Looping is turned off so the intro clip plays once.
        SpawnMangAndGameAS.loop = false;
        SpawnMangAndGameAS.clip = GameBegin;
        SpawnMangAndGameAS.Play();
        // AudioClip.length is in seconds, so the slow music starts just as the intro finishes.
        Invoke("StartMusic", GameBegin.length);
    } // end PlayBeginSound
    void StartMusic()
    {
        PlaySlowSound();
    } // end StartMusic()

    //*************************
    // GEN GAME SOUNDS
    //*************************
    public void PlaySlowSound()
    {

        SpawnMangAndGameAS.loop = true;
        SpawnMangAndGameAS.clip = GameMusicSlow;
        // Volume starts at 0 and rises to 1, above the 0.7 set in Awake; with a 0.5 s timer, step
        // is 2, so at 60 fps each frame adds about 0.033.
        StartCoroutine(FadeAudio(SpawnMangAndGameAS, 0.5f, EFadeType.In));
        SpawnMangAndGameAS.Play();
    } // end PlaySlowSound
    public void PlayMediumSound()
    {
        SpawnMangAndGameAS.loop = true;
        // Loop is set first, so it applies to the outgoing clip during its fade-out as well as to
        // the new clip.
        StartCoroutine(Crossfade(SpawnMangAndGameAS, GameMusicMedium, 0.5f, 0.5f));
    } // end PlayMediumSound
    public void PlayHighSound()
    {
        SpawnMangAndGameAS.loop = true;
        StartCoroutine(Crossfade(SpawnMangAndGameAS, GameMusicHigh, 0.5f, 0.5f));
    } // end PlayHighSound

    //*************************
    // LEVEL COMPLETED SOUND
    //*************************
    public void PlayLevelCompletedSound()
    {
        // Setting loop to false before the crossfade means the outgoing music also stops repeating
        // while it fades out.
        SpawnMangAndGameAS.loop = false;
        StartCoroutine(Crossfade(SpawnMangAndGameAS, LevelCompleteSound, 0.5f, 0.5f));
    }// end PlayLevelCompletedSound()
    //*************************
    // GAME OVER SOUND
    //*************************
    public void PlayGameOverSound()
    {
        SpawnMangAndGameAS.loop = false;
        StartCoroutine(Crossfade(SpawnMangAndGameAS, ChickenCoup_GameOverSound, 0.5f, 0.5f));
    }// end PlayGameOverSound
    // HIGH SCORE SOUND
    public void PlayHighScoreSound()
    {
        SpawnMangAndGameAS.loop = false;
        StartCoroutine(Crossfade(SpawnMangAndGameAS, ChickenCoup_HighScoreSound, 0.5f, 0.5f));
    }
    //*****

    //*************************
    // FADE IN, FADE OUT, CROSSFADE
    //*************************
    IEnumerator FadeAudio(AudioSource myAudio, float timer, EFadeType fadeType)
    {
        // In fades from 0 to 1, Out from 1 to 0.
        float start = fadeType == EFadeType.In ? 0.0f : 1.0f;
        float end = fadeType == EFadeType.In ? 1.0f : 0.0f;
        float i = 0.0f;
        // step is the fraction of the fade per second, so a fade lasts timer seconds of scaled
        // time.
        float step = 1.0f / timer;
        while (i <= 1.0f)

        {

            i += step * Time.deltaTime;

            // Mathf.Lerp clamps i to 0–1, so the final frame, where i passes 1, sets the volume
            // exactly to end.
            myAudio.volume = Mathf.Lerp(start, end, i);

            yield return null;

        }
    }// end FadeAudio

    // CROSSFADER
    IEnumerator Crossfade(AudioSource myAudio, AudioClip newClip, float FadeOuTime, float FadeInTime)
    {
        // The fade-out runs as its own coroutine while this one waits the same length of time.
        StartCoroutine(FadeAudio(myAudio, FadeOuTime, EFadeType.Out));
        yield return new WaitForSeconds(FadeOuTime);

        // The new clip is assigned only after the volume has reached 0.
        myAudio.clip = newClip;

        StartCoroutine(FadeAudio(myAudio, FadeInTime, EFadeType.In));
        myAudio.Play();
    } // end Crossfade
} // end AudioManager
