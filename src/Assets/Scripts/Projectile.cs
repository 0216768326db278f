/*
 * Moves a bullet along its local up axis and decides hits: a player bullet that touches a Step or
 * the Bounds, or is still alive after 4 seconds, ends the game, while any bullet hitting an Enemy
 * or Headshot collider kills that enemy.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    private Rigidbody2D myRB;
    public float speed;

    public bool isPlayerProjectile;
    void Start()
    {
        myRB = GetComponent<Rigidbody2D>();
        if (isPlayerProjectile)
        {
            Invoke("killMeSoonEmergency", 4);
        }

    }

    void killMeSoonEmergency()
    {
        GameManager.instance.lost();
        Destroy(this.gameObject);
    }

    void Update()
    {
        myRB.velocity = transform.up * Time.deltaTime * speed;
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (isPlayerProjectile && coll.gameObject.tag == "Step")
        {
            GameManager.instance.lost();
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(isPlayerProjectile && other.tag.Equals("Bounds"))
        {
            GameManager.instance.lost();
            Destroy(this.gameObject);
        }

        if(other.tag.Equals("Enemy"))
        {
            // The collider sits on a child, so the Enemy component is read from its parent.
            other.transform.parent.GetComponent<Enemy>().die(false);
            Destroy(this.gameObject);
        }

        if(other.tag.Equals("Headshot"))
        {
            other.transform.parent.GetComponent<Enemy>().die(true);
            Destroy(this.gameObject);
        }
    }
}
