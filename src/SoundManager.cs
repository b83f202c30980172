/*
 * Holds the game's clips and plays them on three effect sources plus a music source. Climbs, shots
 * and kill or death sounds therefore do not cut each other off. Setting a new clip on a source
 * restarts it, so kill, death and headshot sounds, which share the third source, replace one
 * another. Other scripts reach it through the static instance set in Start.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioClip climbSound;
    public AudioClip shootSound;
    public AudioClip killedEnemySound;
    public AudioClip diedSound;
    public AudioClip headShotSound;

    public AudioSource audioSource;
    public AudioSource audioSource2;
    public AudioSource audioSource3;
    public AudioSource music;


    public static SoundManager instance;
    // Start is called before the first frame update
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
