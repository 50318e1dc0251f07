/*
 * Creates the networked player prefab at this object's position when the scene starts.
 */
using UnityEngine;
using Photon.Pun;

public class MSpawnPlayer : MonoBehaviour
{
	public GameObject playerPrefab;

	void Start () {
		PhotonNetwork.Instantiate(this.playerPrefab.name, (Vector2)this.transform.position, Quaternion.identity, 0);
	}
}
