/*
 * Fires a shotgun while the root Animator's KickHand flag is true, at most once per interval,
 * spending one shell from CharParameters_Kostil per shot. Each shot plays the sound, shows the
 * fire object for 0.1 s and casts five 100-unit rays fanned around -transform.right. A hit on a
 * rigidbody with CharLife deals 30 damage and spawns blood, any hit rigidbody is pushed, and other
 * hits spawn sparks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ShotGunController : RangedWeapon
{
    public Transform fire;
    public Transform sparks;
    public Transform blood;
    float shotTimer;
    AudioSource aud;
    Animator antr;

    /// <summary>
    /// Seconds between shots; shotTimer keeps counting while the gun is off, so the first shot can come at
    /// once.
    /// </summary>
    float shotInterval = 0.5f;
    bool is_on;

    // Use this for initialization
    void Start()
    {
        antr = transform.root.GetComponent<Animator>();
        aud = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Polled each frame before the timer check, so firing stops on the frame the animator flag
        // clears.
        Switch( antr.GetBool( "KickHand" ) );
        shotTimer += Time.deltaTime;

        if ( !is_on )
            return;

        if ( shotTimer > shotInterval )
        {
            // Reset even when there are no shells, so an empty gun retries once per interval.
            shotTimer = 0;

            if ( CharParameters_Kostil.inst.InventarPatronsShotgun <= 0 )
                return;

            CharParameters_Kostil.inst.InventarPatronsShotgun -= 1;

            // Stop before Play restarts the clip for each shot.
            aud.Stop();
            aud.Play();
            fire.gameObject.SetActive( true );
            Invoke( "FireOff", 0.1f );

            Vector3 start_ = transform.position;
            // Moves the start along the firing direction by 1 + speed/5 units; at 10 units/s that
            // is 3.
            if ( transform.root.GetComponent<Rigidbody>() )
                start_ -= transform.right + transform.right * transform.root.GetComponent<Rigidbody>().velocity.magnitude / 5f;

            Debug.DrawRay( start_, -transform.right * 100 );
            Drob( start_, -transform.right );
            // Offsets of ±0.05 and ±0.1 along forward tilt the rays by about 2.9° and 5.7° from
            // the centre ray.
            Drob( start_, -transform.right + transform.forward * 0.05f );
            Drob( start_, -transform.right + transform.forward * 0.1f );
            Drob( start_, -transform.right - transform.forward * 0.05f );
            Drob( start_, -transform.right - transform.forward * 0.1f );
        }
    }

    void Drob(Vector3 start_, Vector3 dir)
    {
        Transform bloodObj = null;
        RaycastHit hit;
        if (Physics.Raycast(start_, dir, out hit, 100f))
        {
            if (hit.rigidbody != null)
            {
                if (hit.rigidbody.transform.root.GetComponent<CharLife>())
                {
                    // Blood is spawned only here, so a non-null bloodObj marks a character hit and
                    // suppresses sparks below.
                    hit.rigidbody.transform.root.GetComponent<CharLife>().TakeDamage( 30, gameObject, 0.2f );
                    bloodObj = Instantiate( blood, hit.point, Quaternion.identity );
                    Destroy( bloodObj.gameObject, 0.5f );
                }
                // (−right).normalized × 10000 is a force along the shot direction, applied in
                // Unity's default force mode.
                if ( hit.rigidbody != null )
                    hit.rigidbody.AddForce((-transform.right * 1f).normalized * 10000);
            }
            if (bloodObj == null)
            {
                Transform obj = Instantiate( sparks, hit.point, Quaternion.identity );
                Destroy( obj.gameObject, 0.3f );
            }
        }
    }
    
    void FireOff()
    {
        fire.gameObject.SetActive(false);
    }

    void Switch(bool on)
    {
        if (on == is_on)
            return;

        if (on)
        {
            On();
        }
        else
        {
            Off();
        }
    }

    void On()
    {
        is_on = true;
    }

    void Off()
    {
        is_on = false;
    }
}
