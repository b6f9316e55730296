/*
 * Each frame, turns the car-enter button on when a StayCar lies within 3.5 units of this object.
 * Otherwise the button is on only when the RCC car found within 3.5 units moves slower than 1 unit
 * per second and has no CarRacing among its parents.
 */
using UnityEngine;
using Quest.Racing;

public class CarDetecting : MonoBehaviour
{
    Transform m_transform;

    void Start()
    {
    }

    void Awake()
    {
        m_transform = GetComponent<Transform>();
    }


    void Update()
    {
        var stayComponent = StayCar.CompareDistanceToCar(m_transform.position, 3.5f);
        if (stayComponent)
        {
            GTAUIManager.inst.IsCarEnterBtnActive = true;
        }
        else
        {
            var controller = RCC_CarControllerV3.CompareDistanceToCar(m_transform.position, 3.5f);
            if (controller && controller.GetComponentInParent<Rigidbody>().velocity.magnitude < 1 && !controller.GetComponentInParent<CarRacing>())
                GTAUIManager.inst.IsCarEnterBtnActive = true;
            else
                GTAUIManager.inst.IsCarEnterBtnActive = false;
        }
    }
}
