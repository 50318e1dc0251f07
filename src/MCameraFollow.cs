/*
 * Moves the main camera in each LateUpdate toward the local player's position plus posOffset,
 * smoothed by SmoothDamp. Following starts in Start when followOnStart is set, or when
 * OnStartFollowing is called, which caches the main camera and the local player instance.
 */
using UnityEngine;
using Photon.Pun;

public class MCameraFollow : MonoBehaviourPunCallbacks
{
    [Tooltip("The delay SmoothDamp use to make motion smooth.")]
    [SerializeField]
    private float timeOffset = 0.0f;
    [Tooltip("The relative position between the camera and the player.")]
    [SerializeField]
    private Vector3 posOffset;
    private Transform cameraTransform;
    private bool isFollowing;
    private GameObject playerWatched;
    private Vector3 velocity;

    [Tooltip("Set this as false if a component of a prefab being instanciated by Photon Network, and manually call OnStartFollowing() when and if needed.")]
    [SerializeField]
    private bool followOnStart;

    // Start is called before the first frame update
    void Start()
    {
        if (followOnStart == true)
            OnStartFollowing();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // If the cached camera transform is lost while following is on, for example because the
        // camera object was destroyed, the main camera is fetched again.
        if (cameraTransform == null && isFollowing == true)
            OnStartFollowing();

        if (isFollowing == true)
            Follow();
    }

    public void OnStartFollowing()
    {
        cameraTransform = Camera.main.transform;
        isFollowing = true;
        playerWatched = MPlayerManager.LocalPlayerInstance;
    }

    void Follow()
    {
        // SmoothDamp carries velocity between frames, and a smaller timeOffset makes the camera
        // catch up faster.
        cameraTransform.position = Vector3.SmoothDamp(cameraTransform.position, playerWatched.transform.position + posOffset, ref velocity, timeOffset);
    }
}
