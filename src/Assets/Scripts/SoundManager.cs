/*
 * Plays the game's sounds through a static instance set in Start. Shots, climbs and kill or death
 * sounds each have their own AudioSource, so sounds on different sources overlap, while a new
 * sound on the same source replaces the clip and restarts it; music is started and stopped on its
 * own source.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioClip climbSound;
    public AudioClip shootSound;
    public AudioClip killedEnemySound;
    public AudioClip diedSound;
    public AudioClip headShotSound;
    public AudioSource audioSource; //SFX
    public AudioSource audioSource2; //SFX CLIMB
    public AudioSource audioSource3; //SFX AAHHRR
    public AudioSource music;

    public static SoundManager instance;

    void Start()
    {
        instance = this;
    }

    public void playSFX(AudioClip audio)
    {
        audioSource.clip = audio;
        audioSource.Play();
    }

    public void playSFX2(AudioClip audio)
    {
        audioSource2.clip = audio;
        audioSource2.Play();
    }

    /// <summary>
    /// Kill, headshot and death sounds share this source, so a later one cuts off the earlier.
    /// </summary>
    public void playSFX3(AudioClip audio)
    {
        audioSource3.clip = audio;
        audioSource3.Play();
    }

    public void playClimb()
    {
        playSFX2(climbSound);
    }

    public void playShoot()
    {
        playSFX(shootSound);
    }

    public void playKilledEnemySound()
    {
        playSFX3(killedEnemySound);
    }

    public void playDiedSound()
    {
        playSFX3(diedSound);
    }

    public void playHeadShotSound()
    {
        playSFX3(headShotSound);
    }

    public void playMusic()
    {
        music.Play();
    }

    public void stopMusic()
    {
        music.Stop();
    }
}
