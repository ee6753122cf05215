using UnityEngine;

/// <summary>
/// Pushes a ball standing on the panel along its local negative X every physics step while they
/// overlap.
/// </summary>
public class BoostPanel : MonoBehaviour
{
    Rigidbody rb;
    float randomX, randomZ;

    //When ball collides with the script that is attached to any object that tag = "BoostPanel", it gets a constant force pushed onto the ball that will make it slide towards the hole
    void OnTriggerStay(Collider collision)
    {
        if (collision.gameObject.tag == "Ball")
        {
            rb = collision.gameObject.GetComponent<Rigidbody>();
            rb.AddForce(transform.right * -2, ForceMode.Acceleration);
        }
    }

    //Slightly increase the size of the boostPanel to make it match better with the other boostPanel
    void Start()
    {
        // Random growth of 0.001 to 0.01 in X and Z; Y always grows by a whole unit.
        randomX = Random.Range(0.001f, 0.01f);
        randomZ = Random.Range(0.001f, 0.01f);
        gameObject.transform.localScale += new Vector3(randomX, 1f, randomZ);
    }
}
