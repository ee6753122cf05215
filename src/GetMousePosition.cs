using UnityEngine;

/// <summary>
/// Keeps this object at the pointer's world X and Z with Y fixed at 0. Touch mode reads touch 0 and
/// keeps the last position in frames without a touch.
/// </summary>
public class GetMousePosition : MonoBehaviour
{
    Vector3 mousePos;
    public bool activateMouseControlls;

    // Moves the object to the mouse's position R
    void Update()
    {
        //gets a vector of the mouse position
        if (activateMouseControlls)
        {
            mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
        else if (Input.touchCount > 0)
        {
            mousePos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
        }
        
        //updates the position of the attached gameobject
        gameObject.transform.position = new Vector3(mousePos.x, 0, mousePos.z);
    }
}
