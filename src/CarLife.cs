/*
 * Car health built on DestroyableObject: health, restoring and death are left to the base class.
 * The only added behavior turns each collision into damage and puts a short-lived spark effect at
 * the contact point on hard hits.
 */
using UnityEngine;

public class CarLife : DestroyableObject
{
    public Transform explosion, sparks;

    bool pozhar;

    protected override void Start()
    {
        base.Start();
    }

    public override void RestoreHealth()
    {
        base.RestoreHealth();
    }

    public override void RestoreHealth(float count)
    {
        base.RestoreHealth(count);
    }

    public override void RestoreHealthPercentage(float p)
    {
        base.RestoreHealthPercentage(p);
    }

    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);
    }

    public override void DestroyObject()
    {
        

        base.DestroyObject();

    }

    void OnCollisionEnter(Collision c)
    {

        if (c.contacts.Length > 0)
        {
            float damageFromCollision = 0;

            if (c.contacts[0].otherCollider.GetComponent<Rigidbody>())
            {
                // A moving body deals relative speed times its mass over 1000, so 2000 kg closing
                // at 5 m/s deals 10. Anything without a Rigidbody costs half this car's own speed,
                // so 12 m/s gives 6.
                Vector3 hitVelocity = c.contacts[0].otherCollider.GetComponent<Rigidbody>().velocity - GetComponent<Rigidbody>().velocity;
                damageFromCollision = hitVelocity.magnitude * c.contacts[0].otherCollider.GetComponent<Rigidbody>().mass / 1000f;
            }
            else
                damageFromCollision = GetComponent<Rigidbody>().velocity.magnitude / 2;

            TakeDamage(damageFromCollision);


            // Every collision damages the car, but sparks appear only above 5 damage and are
            // destroyed after half a second.
            if (damageFromCollision > 5f && sparks)
                Destroy(Instantiate(sparks, c.contacts[0].point, sparks.rotation).gameObject, .5f);

        }
        
    }
}
