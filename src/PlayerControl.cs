/*
 * Player object logic. For the locally owned copy, Start sets network and frame rates, shows the
 * saved weapon and begins regenerating health twice a second. Each frame, movement uses Gun's
 * static playerSpeed, so reloading slows the player. The trigger handlers apply damage and score
 * only on the owned copy, and health at zero or below ends the match for this client.
 */
using Photon.Pun;
using Photon.Pun.UtilityScripts;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerControl : MonoBehaviour
{
    public GameObject player;
    PhotonView photonView;
    public float playerSpeed = 9f;

    public float score;

    public float health = 100f;
    public float maxHealth = 100f;
    public float regenSpeed = 1f;

    [SerializeField] private Text playerName;
    public Text textHealth; //отображение жизни

    public Text textScore;
   
    public string nameGun;

    public GameObject Deagle;
    public GameObject Vector;
    public GameObject MP5;
    public GameObject AK;
    public GameObject M4;
    public GameObject M249;
    public GameObject Barret;
    public GameObject Grenade;
    public GameObject Crossbow;

    /// <summary>
    /// Keys are the names MenuGun saves; Default points to the AK.
    /// </summary>
    public Dictionary<string, GameObject> gunDictionary = new Dictionary<string, GameObject>();

    void Start()
    {
        photonView = GetComponent<PhotonView>();
        if (!photonView.IsMine)
        {
            return;
        }


        InvokeRepeating("Health", 0.5f, 0.5f);
        Application.targetFrameRate = 60;
        PhotonNetwork.SendRate = 30;
        PhotonNetwork.SerializationRate = 30;
        playerName.text = PhotonNetwork.NickName;
        nameGun = PlayerPrefs.GetString("nameGun");
        Debug.Log(nameGun);
        gunDictionary.Add("Deagle", Deagle);
        gunDictionary.Add("Vector", Vector);
        gunDictionary.Add("AK", AK);
        gunDictionary.Add("M249", M249);
        gunDictionary.Add("Barret", Barret);
        gunDictionary.Add("Grenade", Grenade);
        gunDictionary.Add("Crossbow", Crossbow);
        gunDictionary.Add("Default", AK);
        // If the saved name is missing or unknown, the AK is shown.
        if (gunDictionary.ContainsKey(nameGun))
        {
            gunDictionary[nameGun].SetActive(true);
        }
        else
        {
            gunDictionary["Default"].SetActive(true);
        }

        textHealth = GameObject.Find("TextHealth").GetComponent<Text>();
        textScore = GameObject.Find("TextScore").GetComponent<Text>();
    }

    public void Health()
    {
        // For example, with health 99.5 and regenSpeed 1, health becomes 100.5 and the next check
        // clamps it to 100; both blocks can run in one call.
        if (health < maxHealth)
        {
            health += regenSpeed;
            textHealth.text = "HP: " + health;
        }
        // Clamps overshoot from regeneration back to maxHealth.
        if (health > maxHealth)
        {
            health = maxHealth;
            textHealth.text = "HP: " + health;
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Read every frame so that the halving during a reload takes effect immediately.
        playerSpeed = Gun.playerSpeed;
        float x = Input.GetAxis("Horizontal");
        float y = Input.GetAxis("Vertical");
        Vector3 moveVector = new Vector3(x, y, 0);
        transform.Translate(moveVector * playerSpeed * Time.deltaTime);
    }


    void FixedUpdate()
    {
        // Once health is zero or below, the object is destroyed for all clients, the room is left
        // and the menu loads.
        if (health <= 0)
        {
            playerSpeed = 9f;
            PhotonNetwork.Destroy(gameObject);
            PhotonNetwork.LeaveRoom(true);
            SceneManager.LoadScene("Menu");
        }
    }
    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (!photonView.IsMine)
        {
            return;
        }
        // Each tag has its own check; for example, a BarretBullet or GrenadeBullet removes 100 and
        // empties full health in one hit, and health is not floored at zero here.
        if (collision.CompareTag("Bullet"))
        {
            health -= 20;
            textHealth.text = "HP: " + health;
        }
        if (collision.CompareTag("DeagleBullet"))
        {
            health -= 30;
            textHealth.text = "HP: " + health;
        }
        if (collision.CompareTag("VectorBullet"))
        {
            health -= 5;
            textHealth.text = "HP: " + health;
        }
        if (collision.CompareTag("AKBullet"))
        {
            health -= 10;
            textHealth.text = "HP: " + health;
        }
        if (collision.CompareTag("M249Bullet"))
        {
            health -= 7;
            textHealth.text = "HP: " + health;
        }
        if (collision.CompareTag("BarretBullet"))
        {
            health -= 100;
            textHealth.text = "HP: " + health;
        }
        if (collision.CompareTag("GrenadeBullet"))
        {
            health -= 100;
            textHealth.text = "HP: " + health;
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (!photonView.IsMine)
        {
            return;
        }
        if (collision.CompareTag("ScoreZone"))
        {
            // This runs every physics step during the overlap, so at a 0.02 s step the score rises
            // by about 50 per second, both locally and in the room's shared score.
            score++;
            PhotonNetwork.LocalPlayer.AddScore(1);
            textScore.text = "SCORE: " + score;
        }
        if (collision.CompareTag("DeadZone"))
        {
            // The drain is 1 per step, about 50 per second at a 0.02 s step, while regeneration
            // adds back only 1 every half second.
            health -= 1;
            textHealth.text = "HP: " + health;
        }

    }
}
