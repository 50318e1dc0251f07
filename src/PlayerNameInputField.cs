using UnityEngine;
using UnityEngine.UI;

using Photon.Pun;

/// <summary>
///  A simple utility script to demonstrate how to customize a Player name.
/// </summary>
[RequireComponent( typeof( InputField ) )]
public class PlayerNameInputField : MonoBehaviour
{
	// Store the PlayerPref Key to avoid typos
	const string playerNamePrefKey = "PlayerName";

	void Start () {
		string defaultName = string.Empty;
		InputField _inputField = this.GetComponent<InputField>();
		if (_inputField!=null)
		{
			if (PlayerPrefs.HasKey(playerNamePrefKey))
			{
				defaultName = PlayerPrefs.GetString(playerNamePrefKey);
				_inputField.text = defaultName;
			}
		}
		// The nickname is set even with no saved key, in which case it is the empty string.
		PhotonNetwork.NickName = defaultName;
	}
	
	/// <summary>
	/// Sets the name of the player, and save it in the PlayerPrefs for future sessions.
	/// </summary>
	/// <param name="value">The name of the Player</param>
	public void SetPlayerName(string value) 
	{
		// Empty input is rejected without touching the nickname or the saved preference.
		if (string.IsNullOrEmpty(value))
		{
			Debug.LogError("Player Name is null or empty");
			return;
		}
		PhotonNetwork.NickName = value;

		// Saved under the same key Start reads, so the name comes back in the next session.
		PlayerPrefs.SetString(playerNamePrefKey,value);
	}
}
