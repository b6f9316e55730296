/*
 * Mirrors the player character's vehicle state. Update finds the character once, then compares its
 * SitInCarController with the inCar flag to detect entering and leaving a car. SwitchToCar hides
 * the on-foot controls, hands the camera to RCC_Camera and raises OnGetInTheCar. SwitchToChar
 * reverses this and raises OnGetOutTheCar with the car still held in target.
 */
using UnityEngine.Events;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public class CarEnterBtn_Kostil : MonoBehaviour
{
    public class EventCar : UnityEvent<CharLife, CarLife>
    {
    }

    private Transform target;
    public static CarEnterBtn_Kostil inst;
    private bool inCar = false;
    private GTAThirdPersonCharacter _mainChar;

    public EventCar OnGetInTheCar = new EventCar();
    public EventCar OnGetOutTheCar = new EventCar();

    public Transform GetTargetCar()
    {
        return target;
    }

    void Start()
    {
        inst = this;
    }

    void SwitchToCar(Transform car)
    {
        target = car;
        inCar = true;

        GTAUIManager.inst.UseCharControllerPanel = false;

        // A StayCar is swapped through SwitchCar2, and the transform it returns becomes the driven
        // car and the camera target.
        var stayCar = car.GetComponent<StayCar>();
        if (stayCar)
            target = SwitchCar.instance.SwitchCar2(stayCar.transform, stayCar.ID);

        RCC_Camera.Instance.SetPlayerCar(target.gameObject);
        RCC_Camera.Instance.enabled = true;
        RCC_Camera.Instance.GetComponent<CameraFollowChar>().enabled = false;

        OnGetInTheCar.Invoke(CharParameters_Kostil.inst.GetComponent<CharLife>(), target.GetComponent<CarLife>());
    }

    void SwitchToChar()
    {
        inCar = false;

        GTAUIManager.inst.UseCharControllerPanel = true;

        RCC_Camera.Instance.enabled = false;
        RCC_Camera.Instance.GetComponent<CameraFollowChar>().enabled = true;
        // Reactivates the root object of the follow camera's target, which shows the character
        // again.
        RCC_Camera.Instance.GetComponent<CameraFollowChar>().target.transform.root.gameObject.SetActive(true);

        if (OnGetOutTheCar != null)
            OnGetOutTheCar.Invoke(CharParameters_Kostil.inst.GetComponent<CharLife>(), target.GetComponent<CarLife>());
    }

    void Update()
    {
        // Until one is found, every enabled GTAThirdPersonUserControl is checked and the last one
        // wins; its GTAThirdPersonCharacter becomes _mainChar.
        if (_mainChar == null)
        {
            GTAThirdPersonUserControl[] characters = FindObjectsOfType<GTAThirdPersonUserControl>();
            foreach (GTAThirdPersonUserControl character in characters)
            {
                if (character != null && character.enabled && character.GetComponent<GTAThirdPersonUserControl>())
                {
                    _mainChar = character.GetComponent<GTAThirdPersonCharacter>();
                }
            }
        }
        else
        {
            if (inCar)
            {
                if (_mainChar.SitInCarController == null)
                    SwitchToChar();
            }
            else
            {
                // Entering needs both a SitInCarController and a vehicle, while leaving is
                // detected as soon as the controller is null.
                if (_mainChar.SitInCarController != null)
                {
                    if (_mainChar.SitInCarController.Vehicle != null)
                        SwitchToCar(_mainChar.SitInCarController.Vehicle.transform);
                }
            }
        }
    }
}
