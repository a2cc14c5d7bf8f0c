/*
 * Drifts toward a nearby player; on touching them, it passes the negated healRate to the player's
 * TakeDamage, spawns particles and destroys itself.
 */
using UnityEngine;


public class HealingGem : MonoBehaviour
{
    public float healRate = 2f;
    
    public GameObject healParticles;
    
    public Rigidbody rb;
    void Update()
    {
        if (!Player.Instance)
        {
            return;
        }

        float dist = Vector3.SqrMagnitude(Player.Instance.transform.position - transform.position);
        
        
        // A squared distance of 25 means within 5 m; the pull is added every frame while in range.
        if (dist < 25f)
        {
            rb.AddForce((Player.Instance.transform.position - transform.position).normalized * 0.8f);
        }
    }

    
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            Player.Instance.health.TakeDamage(-healRate);
            Instantiate(healParticles, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }
}
