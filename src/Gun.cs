/*
 * Runs the local weapon. Holding the left mouse button fires networked bullets, limited by a
 * cooldown and a magazine count. It reloads on R, or automatically once the magazine is empty, and
 * turns the gun toward the cursor every frame. A reload halves the static playerSpeed, which
 * PlayerControl reads each frame, and restores it after reloadTime. The isReloading flag stops
 * overlapping reloads from changing the speed twice.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Gun : MonoBehaviour
{
    [SerializeField] private Camera _camera;
    PhotonView photonView;
    public GameObject bullet;
    public Transform shotPoint;

    public float rotationSpeed = 20f;

    public ParticleSystem shoot;

    public int magazine;
    public int magazineSize;

    public float reloadTime;
    private bool isReloading;

    public float timeBtwShot; //перезарядка
    public float startTimeBtwShot;

    public Text magazineText;
    /// <summary>
    /// Static, so every Gun shares it and PlayerControl reads it; each Start resets it to 9.
    /// </summary>
    public static float playerSpeed = 9f;

    void Start()
    {
        photonView = GetComponent<PhotonView>();
        magazineText = GameObject.Find("MagazineText").GetComponent<Text>();
        magazineText.text = magazine.ToString() + "/" + magazineSize.ToString();
        playerSpeed = 9f;
    }



    public void SpawnObject()
    {
        PhotonNetwork.Instantiate(bullet.name, shotPoint.position, shotPoint.rotation);
    }

    void Update()
    {
        // The cooldown keeps dropping while idle, so it can sit well below zero; any value of zero
        // or less allows a shot.
        timeBtwShot -= Time.deltaTime;
        if (Input.GetKeyDown(KeyCode.R))
        {
            StartCoroutine(Reload());
        }

        if (Input.GetMouseButton(0))
        {
            if (timeBtwShot <= 0 && magazine != 0 && !isReloading)
            {
                magazine--;
                SpawnObject();
                timeBtwShot = startTimeBtwShot;
                shoot.Play();
                magazineText.text = magazine.ToString() + "/" + magazineSize.ToString();
            }

            if (timeBtwShot <= 0 && magazine == 0 && !isReloading)
            {

                StartCoroutine(Reload());
            }

        }
        
        Vector3 dif = _camera.ScreenToWorldPoint(Input.mousePosition) - transform.position;
        dif.Normalize();
        float rot_z = Mathf.Atan2(dif.y, dif.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(0, 0, rot_z);
    }

    private IEnumerator Reload()
    {
        // A second call made during a reload skips this whole block, so the speed is halved only
        // once.
        if (!isReloading)
        {
            isReloading = true;
            playerSpeed /= 2f;
            yield return new WaitForSeconds(reloadTime);
            magazine = magazineSize;
            magazineText.text = magazine.ToString() + "/" + magazineSize.ToString();
            playerSpeed *= 2f;
            isReloading = false;

        }
    }
}
