/*
 * Handles menu-side networking. At start it connects and fills the name field from the saved name.
 * The button joins the shared room named Room, creating it with a ten-player cap if it does not
 * exist. Joining loads the Game scene through PhotonNetwork, and the other callbacks only write
 * log messages.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.UI;

public class PhotonManager : MonoBehaviourPunCallbacks
{
    [SerializeField] private string region;
    public InputField inputName;

    // Start is called before the first frame update
    void Start()
    {
        PhotonNetwork.ConnectUsingSettings();
        PhotonNetwork.ConnectToRegion(region);

        inputName.text = PlayerPrefs.GetString("name");
        PhotonNetwork.NickName = inputName.text;
    }


    public override void OnConnectedToMaster()
    {
        Debug.Log("Вы подключены к " + PhotonNetwork.CloudRegion);
    }
    public override void OnDisconnected(DisconnectCause cause)
    {
        Debug.Log("Вы отключены от сервера");
    }

    public void CreateRoomButton()
    {
        // Before a connection exists, a press does nothing.
        if (!PhotonNetwork.IsConnected) return;

        RoomOptions ro = new RoomOptions();
        ro.MaxPlayers = 10;
        PhotonNetwork.JoinOrCreateRoom("Room", ro, TypedLobby.Default);
    }

    public override void OnCreatedRoom()
    {
        Debug.Log("Создана комната с именем "+PhotonNetwork.CurrentRoom.Name);
    }
    public override void OnCreateRoomFailed(short returnCode, string message)
    {
        Debug.Log("Не удалось создать комнату ");
    }

    public override void OnJoinedRoom()
    {
        PhotonNetwork.LoadLevel("Game");
        // Applies the saved name again, so a name typed but not saved through SaveName is not used
        // in the room.
        PhotonNetwork.NickName = PlayerPrefs.GetString("name");
        Debug.Log("Вы подключились к комнате");
    }

    public void SaveName()
    {
        // Stores the name for later sessions and applies it at once.
        PlayerPrefs.SetString("name", inputName.text);
        PhotonNetwork.NickName = inputName.text;
    }
}
