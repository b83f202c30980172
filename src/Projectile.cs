using System;
using UnityEngine;

public class Projectile : MonoBehaviour
{
    Rigidbody2D myRB;
    public float speed;

    public bool isPlayerProjectile;

    // Start is called before the first frame update
    void Start()
    {
        myRB = GetComponent<Rigidbody2D>();
        if (isPlayerProjectile == true)
        {
            // A player shot that hits nothing within 4 s ends the run. Destroying it earlier
            // cancels this.
            Invoke("killMeSoonEmergency", 4);
        }
    }

    void killMeSoonEmergency()
    {
        GameManager.instance.lost();
        Destroy(gameObject);
    }


    // Update is called once per frame
    void Update()
    {
        myRB.velocity = transform.up * speed;
    }


    /// <summary>
    /// A player shot touching a step ends the run.
    /// </summary>
    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Step")
        {
            if (isPlayerProjectile == true)
            {
                GameManager.instance.lost();
            }
            Destroy(this.gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag.Equals("Bounds"))
        {
            if (isPlayerProjectile == true)
            {
                GameManager.instance.lost();
            }
            Destroy(this.gameObject);
        }
        // Enemy and head colliders sit on child objects, so the Enemy component is taken from the
        // parent. Only player shots hit them.
        if (isPlayerProjectile == true && other.tag.Equals("Enemy"))
        {
            other.transform.parent.GetComponent<Enemy>().die(false);
            Destroy(this.gameObject);
        }
        if (isPlayerProjectile == true && other.tag.Equals("Headshot"))
        {
            other.transform.parent.GetComponent<Enemy>().die(true);
            Destroy(this.gameObject);
        }
    }
}
