/*
 * Eases the camera toward the player's position plus posOffset each frame, taking roughly
 * timeOffset seconds.
 */
using UnityEngine;

public class camerafollow : MonoBehaviour
{
    public GameObject player;
    public float timeOffset;
    public Vector3 posOffset;

    private Vector3 velocity;

    void Update()
    {
        transform.position = Vector3.SmoothDamp(transform.position, (player.transform.position + posOffset), ref velocity, timeOffset);
    }
}
