using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The score is static so every UI instance and StartGame share one value across rooms.
/// </summary>
public class UI : MonoBehaviour
{
    //the pause/win/lose panel that shows up when the button with pause script on it is clicked
    public GameObject pausePanel;

    BallController BallController;

    //Score calculations
    public static int score;
    public int newScore;

    public bool isFFButton;

    public Rigidbody ballRB;

    public GameObject scoreHolder;

    GameObject musicPlayer; //GameObject containing the music.cs script (played across scenes)

    #region PauseMenu

    //To pause game
    public void Pause()
    {
        // Needs an active object named exactly "Ball"; Find fails on inactive objects.
        BallController = GameObject.Find("Ball").GetComponent<BallController>(); //get BallController script from ball gameobject

        BallController.paused = true; //pause the game
        // Clears any charge so releasing the button while paused does not fire a shot.
        BallController.shotPower = 0; //prevent shot at the same time as pausing
        Time.timeScale = 0;
        pausePanel.SetActive(true); //enable the pause panel
    }

    //To unpause game
    public void Unpause()
    {
        Time.timeScale = 1;
        pausePanel.SetActive(false);

        // Unpausing the time scale first lets the half-second real wait run before shots are
        // allowed again.
        StartCoroutine("WaitAfterPause"); //to not instant shoot after unpausing, the game has to be first unpaused, then the 0.5 second wait go and then the ball can shot again.
    }

    //Wait after unpausing
    IEnumerator WaitAfterPause()
    {
        yield return new WaitForSeconds(.5f);
        BallController.shotPower = 0; //set power to 0
        BallController.paused = false; //then unpause

    }
    #endregion

    #region Win/LosePauseMenu

    //To quit the game
    public void Quit()
    {
        Destroy(musicPlayer); //destroy music player otherwise theres two of them
        SceneManager.LoadScene("Menu"); //load the menu scene
        Time.timeScale = 1;
    }

    //To restart the level
    public void Restart()
    {
        //reload the level scene and set score back to 0
        SceneManager.LoadScene("Level");
        // The scene load completes after this method returns, so resetting score and time scale
        // here still applies to the new level.
        score = 0;
        Time.timeScale = 1;
    }

    public void Menu()
    {
        Destroy(musicPlayer); //destroy music player otherwise theres two of them

        SceneManager.LoadScene("Menu"); //load the menu scene
        Time.timeScale = 1;
    }
    #endregion
    
    //fast forward button: call ball's lose by shot function
    public void FastForward()
    {
        BallController = GameObject.Find("Ball").GetComponent<BallController>();
        BallController.LoseByShot();
    }

    // Update is called once per frame
    void Update()
    {
        //if correct tag, update score
        if (gameObject.tag == "scoreHolder")
        {
            gameObject.GetComponent<Text>().text = "Score: " + score.ToString();
        }

        // Copied each frame so other scripts can read it as an instance field.
        newScore = score; //export score to other scripts
    }

    private void Start()
    {
        musicPlayer = GameObject.FindGameObjectWithTag("Music");
    }
}
