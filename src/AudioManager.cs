using UnityEngine;

public class audiomanager : MonoBehaviour
{
    public AudioSource audioSource;

    public void PlayOrStopAudio()
    {
        // One call toggles: it stops a playing source, otherwise starts it.
        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }
        else
        {
            audioSource.Play();
        }
    }
}
