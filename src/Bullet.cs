/*
 * Moves a networked projectile along its facing direction, tilted by a random spread angle. It is
 * removed from the network when its lifetime ends or when it hits an object tagged Wall or Player.
 * Objects whose name starts with Grenade also spawn a networked explosion on impact.
 */
using UnityEngine;
using Photon.Pun;

public class Bullet : MonoBehaviour
{
    public string _name;
    public float speed;
    public float lifeTime;
    public float distance;
    public int damage;
    public float spreadAngle;

    public LayerMask whatIsSolid;
    public GameObject explosion;

    Vector2 initialDirection;

    void Start()
    {
        PhotonNetwork.SendRate = 30;
        PhotonNetwork.SerializationRate = 30;
        // Invoke looks the method up by name, so DestroyBullet runs after lifeTime seconds only
        // while that name still matches.
        Invoke("DestroyBullet", lifeTime);

        initialDirection = transform.right;

        // With spreadAngle 5, the offset falls in the range -5 to 5 degrees and rotates the
        // direction about z; an offset of 5 turns a rightward shot 5 degrees counterclockwise.
        float spreadOffset = Random.Range(-spreadAngle, spreadAngle);
        initialDirection = Quaternion.Euler(0, 0, spreadOffset) * initialDirection;

        GetComponent<Rigidbody2D>().velocity = initialDirection * speed; // direction of bullet
    }

    void DestroyBullet()
    {
        PhotonNetwork.Destroy(gameObject);
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Wall") || collision.CompareTag("Player"))
        {
            // Compares the start of the GameObject name, as a spawned clone is named "Grenade(Clone)".
            if(this.name.StartsWith("Grenade"))
            {
                // The explosion is spawned by prefab name, so that name must resolve through the
                // network prefab lookup.
                PhotonNetwork.Instantiate(explosion.name,transform.position,transform.rotation);
            }
            PhotonNetwork.Destroy(gameObject);
        }
    }

}
