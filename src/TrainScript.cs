/*
 * Moves a train along x at the shared static speed in direction yon and wraps it across ±140. When
 * Hero is within 10 units in z, it asks the object named "GameController" to play TrainSound as
 * the train approaches.
 */
using UnityEngine;
using System.Collections;

public class TrainScript : MonoBehaviour
{

    private Transform hero;
    /// <summary>
    /// Static, so one value is shared by all trains; both Start and RoadCreate set it to 30.
    /// </summary>
    public static float speed { get; set; }
    /// <summary>
    /// 1 while a sound request from this train is in its 8-second lockout.
    /// </summary>
    private int sfxopen;
    public int yon = 1;

    // Use this for initialization
    void Start()
    {
        hero = GameObject.Find("Hero").transform;
        speed = 30f;
    }

    // Update is called once per frame
    void Update()
    {
        // Velocity is rewritten every frame, so any change to speed takes effect at once.
        GetComponent<Rigidbody>().velocity = new Vector3(speed * yon, 0, 0);
        // One lap of 280 units takes about 9.3 s at speed 30, longer than the 8-second sound
        // lockout.
        if (transform.position.x < -140)
        {
            transform.position = new Vector3(140, transform.position.y, transform.position.z);
        }
        if (transform.position.x > 140)
        {
            transform.position = new Vector3(-140, transform.position.y, transform.position.z);
        }
        if (hero.position.z > transform.position.z - 10)
        {
            if (hero.position.z < transform.position.z + 10)
                if (sfxopen == 0)
                {
                    // Sends the sound once per approach: when heading +x between -50 and -30, or
                    // heading -x between 30 and 50.
                    if (transform.position.x > -50)
                    {
                        if (transform.position.x < -30 && yon == 1)
                        {
                                GameObject.Find("GameController").SendMessage("TrainSound", SendMessageOptions.DontRequireReceiver);
                                sfxopen = 1;
                                StartCoroutine(SfxKapa());
                        }
                    }
                    if (transform.position.x < 50)
                    {
                        if (transform.position.x > 30 && yon == -1)
                        {
                                GameObject.Find("GameController").SendMessage("TrainSound", SendMessageOptions.DontRequireReceiver);
                                sfxopen = 1;
                                StartCoroutine(SfxKapa());
                        }
                    }
                }
        }
    }
    /// <summary>
    /// Clears sfxopen after 8 seconds so the next pass can sound again.
    /// </summary>
    System.Collections.IEnumerator SfxKapa()
    {
        yield return new WaitForSeconds(8);
        sfxopen = 0;
    }
}
