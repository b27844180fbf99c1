/*
 * Plays the AudioSource on this object each time PlayOneShot is called.
 */
using UnityEngine;

public class MenuSound : MonoBehaviour {

    public void PlayOneShot()
    {
        
            GetComponent<AudioSource>().Play();
    }
}
