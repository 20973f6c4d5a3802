using UnityEngine;

/// <summary>
/// Moves a car along its lane and wraps it at ±140.
/// </summary>
public class CarScript : MonoBehaviour
{

    /// <summary>
    /// Set per lane by RoadCreate.populateyolcar.
    /// </summary>
    public float speed;
    public int yon = 1;

    // Update is called once per frame
    void Update()
    {
        // Velocity is reapplied every frame, so the car keeps a constant speed regardless of
        // other forces.
        GetComponent<Rigidbody>().velocity = new Vector3(speed * yon, 0, 0);
        if (transform.position.x < -140)
        {
            // The car wraps to the opposite edge so it crosses the road endlessly.
            transform.position = new Vector3(140, transform.position.y, transform.position.z);
        }
        if (transform.position.x > 140)
        {
            transform.position = new Vector3(-140, transform.position.y, transform.position.z);
        }
    }
}
