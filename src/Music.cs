using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Survives scene loads and plays random tracks back to back at volume 0.1.
/// </summary>
public class Music : MonoBehaviour
{
    AudioSource audioSource;
    public AudioClip[] tracks;

    // Start is called before the first frame update
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        audioSource = GetComponent<AudioSource>();
        StartCoroutine("PlayMusic");
    }

    //When called, audioSource plays a random track from the AudioClips List. Then this function wait untill the music is done and then calls itself again, so it basicly loops
    IEnumerator PlayMusic()
    {
        // tracks must not be empty, or the index range is empty.
        audioSource.PlayOneShot(tracks[Random.Range(0, tracks.Length)], 0.1f);

        yield return new WaitWhile(() => audioSource.isPlaying);

        // Each finished track starts a fresh coroutine, which gives an endless loop.
        StartCoroutine("PlayMusic");
    }
}
