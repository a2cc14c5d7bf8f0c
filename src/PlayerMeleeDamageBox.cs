/*
 * Melee hit volume. On its first trigger contact it plays a random hit sound and spawns blood if
 * the collider has an EnemyHitbox. It then deactivates itself whatever it touched.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerMeleeDamageBox : PlayerWeapon
{
    public List<AudioClip> HitSounds;
    public GameObject bloodPrefab;

    private void OnTriggerEnter(Collider other)
    {
        if(other.GetComponent<EnemyHitbox>()){
            HitSound();
            Instantiate(bloodPrefab,transform.position,Quaternion.identity);
        }
        // Any contact closes the hit window, so one activation registers at most one hit.
        gameObject.SetActive(false);
    }

    public void HitSound(){
        AudioClip clip = HitSounds[Random.Range(0,HitSounds.Count)];
        SoundManager.Instance.PlaySfx(clip);
    }
}
