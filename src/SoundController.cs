/*
 * Holds the two audio sources and the named clips, plays the music from Start, and plays each
 * effect as a one-shot on the sound source. Awake publishes the instance in the static data field
 * so other scripts can reach it.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public static SoundController data;

    public AudioSource soundSource, musicSource;
    public AudioClip goal, clearGoal, clearSpecialGoal, gameOver, coinsFall;

    void Awake()
    {
        data = this;
    }
    void Start()
    {
        musicSource.Play();
    }
    public void playGoal()
    {
        soundSource.PlayOneShot(goal);
    }
    public void playClearGoal()
    {
        soundSource.PlayOneShot(clearGoal);
    }
    public void playClearSpecialGoal()
    {
        soundSource.PlayOneShot(clearSpecialGoal);
    }
    public void playGameOver()
    {
        soundSource.PlayOneShot(gameOver);
    }
    public void playCoinsFall()
    {
        soundSource.PlayOneShot(coinsFall);
    }
}
