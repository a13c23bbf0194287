/*
 * Loops two music clips on the attached AudioSource, switching to the other clip whenever playback
 * stops.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioClip inCircles;
    public AudioClip cycadConga;

    private bool playingInCircles;
    private AudioSource audioSource;

    void Start()
    {
        // Starting true means the first clip Update queues once the source is idle is cycadConga.
        playingInCircles = true;
        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame, so a clip ending leads to the next one starting within a frame.
        if (!audioSource.isPlaying)
        {
            if (playingInCircles)
            {
                audioSource.clip = cycadConga;
                playingInCircles = false;
                audioSource.Play();
            }
           else
            {
                audioSource.clip = inCircles;
                playingInCircles = true;
                audioSource.Play();
            }
        }
    }
}
