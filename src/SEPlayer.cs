/*
 * Plays a clip once, then recycles its own game object.
 */
using UnityEngine;

public class SEPlayer : MonoBehaviour {
    [SerializeField]
    AudioSource _audioSource;

    public void Play(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }
        float defaultLoadingDelay = clip.length;
        _audioSource.clip = clip;
        _audioSource.Play();
        // Calls the private Destroy below by name; a 1.5 s clip recycles at 1.6 s.
        Invoke("Destroy", defaultLoadingDelay + 0.1f);
    }

    private void Destroy()
    {
        gameObject.Recycle();
    }
}
