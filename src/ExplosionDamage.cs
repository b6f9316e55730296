using UnityEngine;

public class ExplosionDamage : MonoBehaviour
{
    public float explosionRange;
    public float explosionDamage;

    /// <summary>
    /// Damage is dealt once, when the object is created; Awake runs before the inspector values
    /// could be changed from code after Instantiate.
    /// </summary>
    void Awake()
    {
        Collider[] smth = Physics.OverlapSphere(transform.position, explosionRange);
        // A car or body of several colliders is hurt once, through the first of them found.
        var hurt = new System.Collections.Generic.List<Transform>();
        for (int x = 0; x < smth.Length; x++)
        {
            if (hurt.Contains(smth[x].transform.root))
                continue;
            hurt.Add(smth[x].transform.root);
            if (smth[x].transform.root.GetComponent<CarLife>())
            {
                // Damage falls off with distance: cars take explosionDamage*4/d, so 100 damage at
                // 2 units gives 200. A collider exactly at the centre divides by zero.
                smth[x].transform.root.GetComponent<CarLife>().TakeDamage(explosionDamage * 4 / Vector3.Distance(smth[x].transform.position, transform.position));
            }
            if (smth[x].transform.root.GetComponent<CharLife>())
            {
                // Characters take a quarter of the car formula, e.g. 100 at 2 units gives 50.
                smth[x].transform.root.GetComponent<CharLife>().TakeDamage(explosionDamage / Vector3.Distance(smth[x].transform.position, transform.position), gameObject, 1);
            }
        }
    }

    void Update()
    {
    }
}
