/*
 * Holds a single AudioManager in Instance and plays sound clips as one-shots on its sfx source.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance { get; private set; }

    [SerializeField] AudioSource sfx;

    private void Awake()
    {

        // Singleton
        if (Instance != null && Instance != this)
        {
            // Only this component is removed; its GameObject stays.
            Destroy(this);
            return;
        }

        Instance = this;

    }

    public void PlayAudios(AudioClip audio)
    {
        sfx.PlayOneShot(audio);
    }
}
