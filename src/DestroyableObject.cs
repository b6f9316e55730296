/*
 * Base health model in which currentHealth stays between 0 and maxHealth. Each restore and each
 * counted hit is reported through OnHealthChanged with current then maximum health. Reaching zero
 * calls the overridable DestroyObject. Start fills health, which subclasses keep by calling
 * base.Start.
 */
using System;
using UnityEngine;

public class DestroyableObject : MonoBehaviour
{
    public event Action<float, float> OnHealthChanged;

    public float currentHealth;
    [SerializeField]
    private float maxHealth;
    public bool destroyGOAfterDeath;
    public float destroyTime;

    public float CurrentHealth { get { return currentHealth; } }
    public float MaxHealth { get { return maxHealth; } set { maxHealth = value; } }

    protected virtual void Start()
    {
        RestoreHealth();
    }

    public virtual void RestoreHealth()
    {
        currentHealth = maxHealth;
        currentHealth = Mathf.Clamp(currentHealth, 0f, MaxHealth);

        if(OnHealthChanged != null)
        {
            OnHealthChanged(currentHealth, maxHealth);
        }
    }

    public virtual void RestoreHealth(float count)
    {
        currentHealth += count;
        currentHealth = Mathf.Clamp(currentHealth, 0f, MaxHealth);

        if (OnHealthChanged != null)
        {
            OnHealthChanged(currentHealth, maxHealth);
        }
    }

    public virtual void RestoreHealthPercentage(float p)
    {
        // p is a fraction of maxHealth: 0.25 with a maximum of 200 adds 50, clamped like any
        // restore.
        RestoreHealth(maxHealth * p);
    }

    /// <summary>
    /// Death comes once a life: a hit at zero health changes nothing until RestoreHealth.
    /// </summary>
    public virtual void TakeDamage(float damage)
    {
        if (currentHealth <= 0)
            return;
        currentHealth -= damage;

        // DestroyObject runs before the event, so listeners see health 0 after death handling has
        // already happened.
        if (currentHealth <= 0)
        {
            currentHealth = 0;

            DestroyObject();
        }

        if (OnHealthChanged != null)
        {
            OnHealthChanged(currentHealth, maxHealth);
        }
    }

    public virtual void TakeDamage(float damage, GameObject damageSource)
    {
        TakeDamage(damage);
    }

    public virtual void DestroyObject()
    {
        // The GameObject is removed only when destroyGOAfterDeath is set, after destroyTime
        // seconds.
        if (destroyGOAfterDeath)
            Destroy(gameObject, destroyTime);
    }

}
