using UnityEngine;

/// <summary>
/// Has no behaviour; the per-frame method is empty.
/// </summary>
public class CheckForSpacer : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
    }
}
