using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ends the hole when the ball enters; busy makes sure the room is cleared only once per hole.
/// </summary>
public class HoleController : MonoBehaviour
{
    public GameObject gameStarter; //GameObject that has all the spawning scripts
    public GameObject holeHelper; //helping GameObject that has text with an arrow pointing at the hole

    bool busy;
    int score;

    AudioSource audioSource;
    public AudioClip ballInHole;

    void Start()
    {
        busy = false;
        gameStarter = GameObject.Find("GameStarter");

        // The value is read once at start; a score below 1 means the first hole, which shows the
        // helper.
        score = GameObject.Find("ScoreText").GetComponent<UI>().newScore; //gets the score from UI script

        audioSource = GetComponent<AudioSource>();

        //if score = 0, set holeHelper active and start a fadeout coroutine
        if (score < 1)
        {
            holeHelper.SetActive(true);
            StartCoroutine("FadeOut");
        }
    }

    //play audio when the ball touches the hole and reset the room
    void OnTriggerEnter(Collider other)
    {
        if (!busy)
        {
            if (other.gameObject.tag == "Ball")
            {
                busy = true;

                audioSource.PlayOneShot(ballInHole);

                gameStarter.GetComponent<StartGame>().RemoveItems();
            }
        }
    }


    //Fades out helperHole after 3 seconds
    IEnumerator FadeOut()
    {
        yield return new WaitForSeconds(3);
        Renderer renderer = holeHelper.GetComponent<SpriteRenderer>();
        Color newcolor = renderer.material.color;

        // One hundred steps of 0.1 seconds fade alpha from 1 to about 0, roughly ten seconds after
        // the first three.
        for (float i = 1; i >= 0; i -= 0.01f)
        {
            newcolor.a = i;
            renderer.material.color = newcolor;
            yield return new WaitForSeconds(.1f);
        }

        holeHelper.SetActive(false);
    }

}
