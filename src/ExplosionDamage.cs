/*
 * Deals one-off area damage when the object awakes. Each root found among colliders within
 * explosionRange is damaged once: cars take four times the base value and characters the base
 * value, both divided by distance.
 */
using UnityEngine;

public class ExplosionDamage : MonoBehaviour
{
    public float explosionRange;
    public float explosionDamage;

    void Awake()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, explosionRange);
        // A car or body of several colliders is hurt once, through the first of them found.
        var hurt = new System.Collections.Generic.List<Transform>();
        for (int x = 0; x < colliders.Length; x++)
        {
            if (hurt.Contains(colliders[x].transform.root))
                continue;
            hurt.Add(colliders[x].transform.root);
            if (colliders[x].transform.root.GetComponent<CarLife>())
            {
                // The distance is measured to the collider's own transform; with explosionDamage
                // 50, a car collider 2 units away takes 50*4/2 = 100.
                colliders[x].transform.root.GetComponent<CarLife>().TakeDamage(explosionDamage * 4 / Vector3.Distance(colliders[x].transform.position, transform.position));
            }
            if (colliders[x].transform.root.GetComponent<CharLife>())
            {
                colliders[x].transform.root.GetComponent<CharLife>().TakeDamage(explosionDamage / Vector3.Distance(colliders[x].transform.position, transform.position), gameObject, 1);
            }
        }
    }

    void Update()
    {
    }
}
