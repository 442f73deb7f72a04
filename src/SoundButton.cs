/*
 * Plays the hover or selection clip through the shared AudioManager.
 */
using UnityEngine;

public class SoundButton : MonoBehaviour
{
    public AudioClip cursor;
    public AudioClip select;

    public void SoundCursor()
    {
    AudioManager.Instance.PlayAudios(cursor);
    }

    public void SoundSelect()
    {
     AudioManager.Instance.PlayAudios(select);  
    }


}
