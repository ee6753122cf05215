using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI; //For Accesing Text variables
using UnityEngine.SceneManagement;


/// <summary>
/// Drives one ball through aim, charge, shot and loss; lives run from three down to zero, one heart
/// sprite and tag switched per loss.
/// </summary>
public class BallController : MonoBehaviour
{
    public GameObject mouseObject; //For setting the player rotation with the mouse, put the gameObject with the GetMousePosition component on here.
    public int shotPower;
    public bool paused;
    public bool shot;
    bool poweringUp;

    Rigidbody rb;
    float distance; //Distance between the player and the cursor

    public GameObject arrow;

    public Text powerMeter;

    public GameObject loseByFall; //Lose by fall text
    public GameObject FFButton;

    public Sprite fullHeart;
    public Sprite lostHeart;
    public GameObject heart1;
    public GameObject heart2;
    public GameObject heart3;
    int lives;

    public AudioSource ballHitSource;
    public AudioClip ballHit;

    public AudioSource wallHitSource;
    public AudioClip wallHit;

    public AudioSource failSource;
    public AudioClip fail;

    public Vector3 startPos;

    public Coroutine timeoutCoroutine;
    public bool moving;
    bool activated;


    // Start is called before the first frame update
    void Start()
    {
        mouseObject = GameObject.Find("mousePosition");

        powerMeter = GameObject.Find("ShotPowerText").GetComponent<Text>();

        rb = gameObject.GetComponent<Rigidbody>();

        heart1 = GameObject.Find("Heart1");
        heart2 = GameObject.Find("Heart2");
        heart3 = GameObject.Find("Heart3");

        paused = false;
        shot = false;
        poweringUp = false;

        lives = 3;

        startPos = gameObject.transform.position;

        FFButton.SetActive(false);

        rb.isKinematic = true;

        //set hearts to full
        heart1.GetComponent<Image>().sprite = fullHeart;
        heart2.GetComponent<Image>().sprite = fullHeart;
        heart3.GetComponent<Image>().sprite = fullHeart;
        heart1.tag = "Heart";
        heart2.tag = "Heart";
        heart3.tag = "Heart";
    }

    // Update is called once per frame
    void Update()
    {
        //Calculate the distance between the cursor and the player
        distance = Vector3.Distance(mouseObject.transform.position, gameObject.transform.position);


        //When left mouse click is down
        if (Input.GetMouseButton(0))
        {
            //If ball is not shot, allow player to rotate the ball and power up the next shot
            if (!shot)
            {
                //Rotate to mouse position
                gameObject.transform.LookAt(mouseObject.transform.position);

                //Start charging the shot and track the distance between the mouse and the ball
                if (!poweringUp)
                {
                    poweringUp = true;

                    // Only one PowerMeter runs at a time because poweringUp is set before it
                    // starts and cleared only when the button is released.
                    StartCoroutine("PowerMeter");
                }
            }
        }

        //Show current power
        powerMeter.text = shotPower.ToString() + "%";

        if (poweringUp)
        {
            arrow.SetActive(true);
        }
        else
        {
            arrow.SetActive(false);
        }

        bool slow = Mathf.Abs(rb.velocity.x) < .01 && Mathf.Abs(rb.velocity.z) < .01;

        //The shot's impulse shows in the velocity only after a physics step, so the ball counts as moving from then on
        if (shot && !slow)
        {
            moving = true;
        }

        //If ball has moved and is now moving very slowly
        if (shot && moving && slow)
        {
            //display lose by shot text
            FFButton.SetActive(false);
            LoseByShot();
        }
    }

    /// <summary>
    /// Power is the cursor distance capped at 2 units, as a percentage: distance 1.3 gives 65,
    /// anything past 2 gives 100.
    /// </summary>
    IEnumerator PowerMeter()
    {

        //set shot power to 0
        shotPower = 0;

        //While the left mouse button is held down
        while (Input.GetMouseButton(0))
        {
            //wait 0.01 seconds before restarting this loop
            yield return new WaitForSeconds(.01f);

            //if the distance between ball and cursor is more than 2 units, set it to 2 units
            if (distance > 2)
            {
                distance = 2;
            }

            shotPower = Mathf.FloorToInt(distance * 100 / 2); //shotPower is % of total shot strength

        }

        //Stop powering up
        poweringUp = false;

        //if game is not paused and ball is not already shot
        if (!paused && !shot)
        {
            rb.isKinematic = false; //ball becomes affected by gravity

            // Re-arms the pit trigger so each shot can lose at most one life by falling.
            activated = false;
            moving = false;
            //Add a force to the ball in the direction it is facing, with a strength being calculated by the distance between the ball and the cursor
            rb.AddForce(transform.forward * shotPower / 3, ForceMode.Impulse);
            shot = true;

            ballHitSource.PlayOneShot(ballHit, 2); //play ball hit sound

            // The handle is kept so LoseByShot can stop this timeout when the ball is reset.
            timeoutCoroutine = StartCoroutine("ShotTimeout"); //start 20 second timeout for shot, so if the ball gets stuck, player automatically gets lose by shot

            FFButton.SetActive(true);
        }

        shotPower = 0;
    }

    //lose by shot collision
    void OnTriggerEnter(Collider other)
    {
        // activated blocks repeated pit triggers from taking several lives in one fall.
        if (!activated && other.gameObject.tag == "BottomlessPit")
        {
            activated = true;
            LoseByShot();
        }
    }

    //Play audio when ball hits a wall
    void OnCollisionEnter(Collision collision)
    {
        if (shot)
        {
            if (collision.gameObject.tag == "Wall")
            {
                wallHitSource.PlayOneShot(wallHit, 5);
            }
        }
    }

    //Wait for 20 seconds, then add a lose by shot
    IEnumerator ShotTimeout()
    {
        yield return new WaitForSeconds(20);
        LoseByShot();
    }

    void LoadScene()
    {
        SceneManager.LoadScene("LoseByShot");
    }


    /// <summary>
    /// Each call removes one life. At two or one lives the ball goes back to startPos and can shoot
    /// again; at zero the ball is disabled and the lose scene loads half a second later.
    /// </summary>
    public void LoseByShot()
    {
        //Set FF button inactive
        FFButton.SetActive(false);


        //ball becomes once again not affected by gravity
        rb.isKinematic = true;

        //play audio of losing a shot
        failSource.PlayOneShot(fail);

        //remove one live
        lives--;

        //set velocity back to 0
        rb.velocity = new Vector3(0, 0, 0);

        //2 hearts left
        if (lives == 2)
        {
            //change heart1 to lost heart
            heart1.GetComponent<Image>().sprite = lostHeart;
            // StartGame reads these tags to score the hole, so the tag must change together with
            // the sprite.
            heart1.tag = "lostHeart";

            //Return ball to starting position
            gameObject.transform.position = startPos;

            //Reset some variables
            paused = false;
            shot = false;
            poweringUp = false;


            //Stop the shot timeout coroutine
            StopCoroutine(timeoutCoroutine);

            //no score subtraction, done in StartGame script
        }

        //1 heart left
        if (lives == 1)
        {
            //change heart2 to lost heart
            heart2.GetComponent<Image>().sprite = lostHeart;
            heart2.tag = "lostHeart";

            //Return ball to starting position
            gameObject.transform.position = startPos;

            //Reset some variables
            paused = false;
            shot = false;
            poweringUp = false;

            //Stop the shot timeout coroutine
            StopCoroutine(timeoutCoroutine);

            //no score subtraction, done in StartGame script
        }

        //0 hearts left
        if (lives == 0)
        {
            //change heart3 to lost heart
            heart3.GetComponent<Image>().sprite = lostHeart;
            heart3.tag = "lostHeart";

            //Set ball player inactive
            gameObject.SetActive(false);

            //Load lose by shot scene where player can restart the game
            Invoke("LoadScene", .5f);
        }

    }

}
