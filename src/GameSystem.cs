/*
 * Spawns the local player on the network at start, shows the ping every frame and refreshes an FPS
 * readout every 0.1 seconds. LeaveRoom leaves the room and loads the Menu scene.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameSystem : MonoBehaviour
{
    [SerializeField] private GameObject player;
    [SerializeField] private Transform spawn;
    [SerializeField] private float ping;
    [SerializeField] private Text pingText;
    [SerializeField] private Text FPSText;
    private float fpsUpdateInterval = 0.1f;
    void Start()
    {
        PhotonNetwork.Instantiate(player.name, spawn.position, Quaternion.identity);
        InvokeRepeating("UpdateFPS", 0, fpsUpdateInterval);
    }

    // Update is called once per frame
    void Update()
    {
        ping = PhotonNetwork.GetPing();
        pingText.text = "PING:" + ping;
    }

    void UpdateFPS()
    {
        // Only the last frame's duration is used; a 0.02 s frame shows FPS: 50.
        float fps = 1f / Time.deltaTime;
        FPSText.text = "FPS: " + Mathf.Round(fps);
    }
    public void LeaveRoom()
    {
        PhotonNetwork.LeaveRoom();
        SceneManager.LoadScene("Menu");
    }
}
