/*
 * Tracks a shootable object's health. Once damage brings it to zero or below, it calls
 * DataManager.AddScore and destroys itself after timeBeforeDestroy seconds.
 */
using UnityEngine;

public class Target : MonoBehaviour
{
    public float health;

    public float timeBeforeDestroy;

    public void TakeDamage(float damage)
    {
        health -= damage;

        if(health <= 0)
        {
            DataManager.instance.AddScore();
            Die();
        }
    }

    void Die()
    {
        Destroy(gameObject, timeBeforeDestroy);
    }
}
