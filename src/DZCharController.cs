/*
 * Holds a character on its feet instead of letting physics settle it. Each physics step reads the
 * ground state of the first two FootPlacementData children and switches the Rigidbody's gravity
 * and velocity to match. OnAnimatorMove moves the transform by the Animator's root motion.
 */
using UnityEngine;

public class DZCharController : MonoBehaviour 
{

	Animator m_Animator;
	Rigidbody m_Rigidbody;

    FootPlacementData[] foots;

    bool bothLegOnGrTrigger;
    float graunDetectOffset = 1f;

    void Start()
    {
        // At least two FootPlacementData children are needed, because FixedUpdate indexes foots[0]
        // and foots[1].
        foots = GetComponentsInChildren<FootPlacementData>();
        m_Animator = GetComponentInChildren<Animator>();
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Animator.applyRootMotion = true;
    }

    void FixedUpdate()
    {

        // When both feet report a nonzero state, gravity is turned off and velocity is zeroed, or
        // set to a slight 0.1 upward drift when both report 2. If either foot reports 0, gravity
        // comes back.
        if (foots[0].onGraund != 0 && foots[1].onGraund != 0)
        {

            if (foots[0].onGraund == 2 && foots[1].onGraund == 2)
            {

                m_Rigidbody.velocity = Vector3.up * .1f;
            }
            else
                m_Rigidbody.velocity = Vector3.zero;


            m_Rigidbody.useGravity = false;
        }
        else if (foots[0].onGraund == 0 || foots[1].onGraund == 0)
        {
            m_Rigidbody.useGravity = true;
        }
    }

    void FixedUpdate1()
    {

        print(foots.Length);
        print(foots[0].GetCurrentFootWeight());
        print(foots[1].GetCurrentFootWeight());

        Debug.DrawLine(transform.position + transform.up * graunDetectOffset, transform.position + transform.up * graunDetectOffset - transform.up * graunDetectOffset);

        RaycastHit hit;
        if (Physics.Raycast(transform.position + transform.up * graunDetectOffset, -transform.up, out hit, graunDetectOffset + .05f, 1))
        {
            Vector3 newPos = hit.point;

            Vector3 curForce = -transform.position + newPos;

            float forceK = 3f;

            if (curForce.magnitude * forceK > Time.fixedDeltaTime)
            {
                m_Rigidbody.velocity = curForce * forceK;
            }

            else
            {
                transform.position = newPos;
                m_Rigidbody.velocity = Vector3.zero;
                
            }

            m_Rigidbody.useGravity = false;
        }
        else
        {
            m_Rigidbody.useGravity = true;
        }
    }

    public void OnAnimatorMove()
    {


        // The animation's frame delta is added straight to the transform, on top of whatever
        // velocity the Rigidbody has.
        transform.position += m_Animator.deltaPosition;

        transform.rotation *= m_Animator.deltaRotation;
    }
}
