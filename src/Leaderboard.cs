/*
 * Rebuilds a scoreboard of the room's players, sorted by score from highest to lowest. It first
 * runs one second after start and then every refreshRate seconds, and the board shows only while
 * Tab is held.
 */
using System.Linq;
using Photon.Pun;
using Photon.Pun.UtilityScripts;
using UnityEngine;
using UnityEngine.UI;
using Photon.Realtime;

public class Leaderboard : MonoBehaviour
{
    public GameObject playerHolder;

    public float refreshRate;

    public GameObject[] slots;

    public Text[] nameText;
    public Text[] scoreText;

    private void Start()
    {
        InvokeRepeating("Refresh", 1f, refreshRate);
    }

    public void Refresh()
    {
        foreach(var slot in slots)
        {
            // Every slot is hidden first, so slots past the current player count stay empty after
            // a player leaves.
            slot.SetActive(false);
        }

        var sorted = (from player in PhotonNetwork.PlayerList orderby player.GetScore() descending select player).ToList();

        int i = 0;
        foreach (Player player in sorted)
        {
            slots[i].SetActive(true);
            if (player.NickName == "")
            {
                // The replacement name is written to the Player object itself, not only to the
                // label.
                player.NickName = "unnamed";
            }
            
            nameText[i].text = player.NickName;
            scoreText[i].text = player.GetScore().ToString();
            i++;
        }
    }

    private void Update()
    {
        playerHolder.SetActive(Input.GetKey(KeyCode.Tab));
    }
}
