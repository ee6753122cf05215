using UnityEngine;

/// <summary>
/// Builds each room from 3 to 5 random obstacles, a hole, a ball and one corner group, and scores
/// and clears it when the hole is reached.
/// </summary>
public class StartGame : MonoBehaviour
{

    //Ball
    public GameObject ball;
    public GameObject ballUpperSpawn; //spawnbox upper right corner
    public GameObject ballLowerSpawn; //spawnbox lower left corner
    float randomXball, randomZball;


    //Hole
    public GameObject hole;
    public GameObject holeUpperSpawn; //spawnbox upper right corner
    public GameObject holeLowerSpawn; //spawnbox lower left corner
    float randomXhole, randomZhole;
    
    //Obstacles
    public GameObject[] obstacles;
    GameObject selectedObstacle;

    public GameObject upperSpawnBound; //spawnbox upper right corner, Obstacles
    public GameObject lowerSpawnBound; //spawnbox lower left corner, Obstacles
    float randomX, randomZ;

    float randomRotation; //gives piece a random rotation

    int obstaclesToSpawn; //random amount of obstacles to spawn

    public UI UIcontroller;

    //Contained in BallController.cs
    public GameObject Heart1;
    public GameObject Heart2;

    //Corners
    public GameObject[] cornerGroups; //array containing "corners" that will cover 4 corner slots
    GameObject selectedCorner;

    public GameObject center; //center where the corner will spawn (starting point)
    
    GameObject spawnedCorner;

    bool busy; //if starts new round, wait till spawned
    // Start is called before the first frame update
    void Start()
    {
        // Runs only when the scene loads, so the static score carries across rooms within a scene.
        UI.score = 0; //score = 0 in the first row, not when level recalled

        StartSpawner(); //first spawn
    }

    //Executes all code to spawn the room
    public void StartSpawner()
    {
        if (!busy)
        {
            busy = true;
            // The integer upper bound is excluded, so this gives 3, 4 or 5.
            obstaclesToSpawn = Random.Range(3, 6);

            //spawn random objects
            for (int i = 0; i < obstaclesToSpawn; i++)
            {
                selectedObstacle = obstacles[Random.Range(0, obstacles.Length)];
                // Range takes bounds in either order, so the upper and lower markers may be
                // swapped.
                randomX = Random.Range(upperSpawnBound.transform.position.x, lowerSpawnBound.transform.position.x);
                randomZ = Random.Range(upperSpawnBound.transform.position.z, lowerSpawnBound.transform.position.z);
                //y = 0.001f
                randomRotation = Random.Range(0, 360);

                Instantiate(selectedObstacle, new Vector3(randomX, 0.001f, randomZ), Quaternion.Euler(0, randomRotation, 0));
            }

            //spawn hole
            SpawnHole();

            //spawn ball
            SpawnBall();

            //spawn corners
            SpawnCorners();

            busy = false;
        }
    }

    void SpawnHole()
    {
        randomXhole = Random.Range(holeUpperSpawn.transform.position.x, holeLowerSpawn.transform.position.x);
        randomZhole = Random.Range(holeUpperSpawn.transform.position.z, holeLowerSpawn.transform.position.z);
        //y = 0.002f
        Instantiate(hole, new Vector3(randomXhole, 0.002f, randomZhole), Quaternion.Euler(0, 0, 0));
    }

    void SpawnBall()
    {
        randomXball = Random.Range(ballUpperSpawn.transform.position.x, ballLowerSpawn.transform.position.x);
        randomZball = Random.Range(ballUpperSpawn.transform.position.z, ballLowerSpawn.transform.position.z);
        //y = 0.001f
        Instantiate(ball, new Vector3(randomXball, 0.001f, randomZball), Quaternion.Euler(0, 0, 0));
    }
    void SpawnCorners()
    {
        //spawn 4 corners in the center
        selectedCorner = cornerGroups[Random.Range(0, cornerGroups.Length)];

        spawnedCorner = Instantiate(selectedCorner, center.transform.position, Quaternion.Euler(0, 0, 0));
    }

    public void RemoveItems()
    {
        //destroy ball, hole, boosterPanel and spacers
        Destroy(GameObject.Find("BallParent(Clone)"));
        Destroy(GameObject.Find("HoleParent(Clone)"));


        GameObject[] objectToDestroy = GameObject.FindGameObjectsWithTag("BoostPanelParent");

        foreach(GameObject i in objectToDestroy)
        {
            Destroy(i);
        }


        GameObject[] objectToDestroy2 = GameObject.FindGameObjectsWithTag("ThinWallParent");

        foreach (GameObject i in objectToDestroy2)
        {
            Destroy(i);
        }
        
        GameObject[] objectToDestroy3 = GameObject.FindGameObjectsWithTag("BottomlessPitParent");

        foreach (GameObject i in objectToDestroy3)
        {
            Destroy(i);
        }
        

        //Destroys currently spawned corner
        Destroy(spawnedCorner);

        //calculate score
        if(Heart1.tag == "Heart")
        {
            //3 hearts
            UI.score += 3;

        }

        else if(Heart2.tag == "Heart")
        {
            //2 hearts
            UI.score += 2;
        }

        else
        {
            //1 heart
            UI.score += 1;
        }

        // Called from the hole trigger; busy in StartSpawner drops a rebuild that starts while
        // another is running.
        StartSpawner(); //spawns the new room
    }

}
