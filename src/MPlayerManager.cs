using UnityEngine;
using Photon.Pun;
using Photon.Realtime;

/// <summary>
/// Player manager.
/// </summary>
public class MPlayerManager : MonoBehaviourPunCallbacks
{
	[Tooltip("The local player instance. Use this to know if the local player is represented in the Scene")]
	public static GameObject LocalPlayerInstance;


	#region MonoBehaviour CallBacks

	/// <summary>
	/// MonoBehaviour method called on GameObject by Unity during early initialization phase
	/// </summary>
	void Awake()
	{
		// Only the owning client records its object as the local player.
		if (this.photonView.IsMine)
		{
			// keep track of the local player instance to prevent instancing multiple ones, and to give easy access to that instance for other scripts
			LocalPlayerInstance = this.gameObject;
		}

		// Every player object survives scene loads, including remote ones.
		DontDestroyOnLoad(this.gameObject);

	}

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start()
	{
		MCameraFollow _cameraWork = this.gameObject.GetComponent<MCameraFollow> ();

		if (_cameraWork != null)
		{
			// The camera follows only the local player.
			if (photonView.IsMine)
			{
				_cameraWork.OnStartFollowing ();
			}
		}
		else
		{
			Debug.LogError ("<Color=Red><a>Missing</a></Color> CameraWork Component on playerPrefab.", this);
		}
	}
	#endregion
}
