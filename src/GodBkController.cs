/*
 * Scrolls this object's local x in one direction across the band from -0.1056 to +0.1056 and snaps
 * it back to the start edge when it passes the far edge, giving an endless loop.
 */
using UnityEngine;

public class GodBkController : MonoBehaviour
{
    [SerializeField]
    [Range(-0.1f, 0.1f)]
    float Speed = 0.04f;

    bool isMoveLeft = false;
    static float fitClamp = 0.1056f;

    float initPositionX = fitClamp;
	
    // Use this for initialization
    void Start ()
    {
        // Positive Speed moves left from +0.1056; negative moves right from -0.1056; zero starts
        // at -0.1056 and never moves. At 0.04 one pass of 0.2112 takes about 5.3 seconds.
        isMoveLeft = Speed > 0f;

        initPositionX = (isMoveLeft) ? fitClamp : -fitClamp;

        transform.localPosition = new Vector3 (initPositionX, transform.localPosition.y, transform.localPosition.z);
    }
	
    // Update is called once per frame
    void Update ()
    {
        transform.localPosition += Vector3.left * Time.deltaTime * Speed;

        if (isMoveLeft) {

            if (transform.localPosition.x <= -fitClamp) {
                transform.localPosition = new Vector3 (initPositionX, transform.localPosition.y, transform.localPosition.z);
            }

        } else if (transform.localPosition.x >= fitClamp) {
            transform.localPosition = new Vector3 (initPositionX, transform.localPosition.y, transform.localPosition.z);
        }
    }
}
