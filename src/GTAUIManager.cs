using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;

/// <summary>
/// Holds the car enter button and the character and car control panels. The button seats the
/// player in the car CarDetecting offers, or takes a seated player out.
/// </summary>
public class GTAUIManager : MonoBehaviour
{
    public static GTAUIManager inst;

    public Button carEnterBtn;
    public GameObject charControllerPanel;
    public GameObject carControllerPanel;

    public bool IsCarEnterBtnActive
    {
        get { return carEnterBtn.gameObject.activeSelf; }
        set { carEnterBtn.gameObject.SetActive(value); }
    }

    // True shows the character's panel, false the car's.
    public bool UseCharControllerPanel
    {
        get { return charControllerPanel.activeSelf; }
        set
        {
            charControllerPanel.SetActive(value);
            carControllerPanel.SetActive(!value);
        }
    }

    void Awake()
    {
        inst = this;
        carEnterBtn.onClick.AddListener(OnCarEnterBtn);
    }

    void OnCarEnterBtn()
    {
        GTAThirdPersonCharacter player = GetPlayer();
        if (player == null)
            return;

        if (player.SitInCarController != null)
        {
            player.SitInCar(null);
            return;
        }

        // The same search as CarDetecting: a parked car first, then any car controller.
        Vector3 position = player.transform.position;
        Transform car = null;
        StayCar stayCar = StayCar.CompareDistanceToCar(position, 3.5f);
        if (stayCar)
            car = stayCar.transform;
        else
        {
            RCC_CarControllerV3 controller = RCC_CarControllerV3.CompareDistanceToCar(position, 3.5f);
            if (controller)
                car = controller.transform;
        }

        if (car)
            player.SitInCar(car.GetComponentInChildren<SitInCarController>());
    }

    GTAThirdPersonCharacter GetPlayer()
    {
        if (CharParameters_Kostil.inst)
            return CharParameters_Kostil.inst.GetComponent<GTAThirdPersonCharacter>();

        foreach (GTAThirdPersonUserControl control in FindObjectsOfType<GTAThirdPersonUserControl>())
        {
            if (control.enabled)
                return control.GetComponent<GTAThirdPersonCharacter>();
        }
        return null;
    }
}
