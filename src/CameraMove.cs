/*
 * Makes this object follow the player owned by this client; at start it picks, among objects
 * tagged Player, the one whose PhotonView is local.
 */
using UnityEngine;
using Photon.Pun;
using UnityEngine.UI;

public class CameraMove : MonoBehaviour
{
    [SerializeField] private Transform target;

    [SerializeField] private float ping;
    [SerializeField] private Text pingText;
    void Start()
    {
        foreach (GameObject player in GameObject.FindGameObjectsWithTag("Player"))
        {
            if (player.GetComponent<PhotonView>().IsMine)
            {
                target = player.transform;
                // If no owned player is found, target keeps its Inspector value.
                return;
            }
        }
    }

    

    // Update is called once per frame
    void Update()
    {
        transform.position = target.position;
    }
}
