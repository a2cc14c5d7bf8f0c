/*
 * Player projectile that flies straight along its forward axis and ends at its first trigger
 * contact. On an EnemyHitbox it plays a hit sound and spawns blood. In every case it detaches its
 * particle trail and destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class PlayerProjectiile : PlayerWeapon
{
    public float speed = 20f;
    public Rigidbody rb;
    public ParticleSystem _particleSystem;
    public List<AudioClip> HitSounds;
    public GameObject bloodPrefab;

    public void HitSound(){
        AudioClip clip = HitSounds[Random.Range(0,HitSounds.Count)];
        SoundManager.Instance.PlaySfx(clip);
    }

    void OnEnable(){
        // Velocity is set once, on enable. The spawn rotation chosen in RangedWeapon.Shoot
        // therefore fixes the direction of flight.
        rb.linearVelocity = transform.forward*speed;
    }

    //Столкновение с врагом.
    void OnTriggerEnter(Collider other)
    {
        if(other.GetComponent<EnemyHitbox>()){
            HitSound();
            Instantiate(bloodPrefab,transform.position,Quaternion.identity);
        }
        gameObject.SetActive(false);
        _particleSystem.Stop();
        // Unparenting keeps the trail from being destroyed with the projectile. Stop lets existing
        // particles fade out before the trail is removed after one second.
        _particleSystem.transform.parent = null;
        Destroy(_particleSystem.gameObject,1f);
        print("столкнулся с "+other.name);
        Destroy(gameObject);
    }
}
