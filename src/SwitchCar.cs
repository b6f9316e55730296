using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

/// <summary>
/// Swaps a parked car for the drivable car of its ID, with the driver moved into the new seat.
/// </summary>
public class SwitchCar : MonoBehaviour
{
    public static SwitchCar instance;

    // Drivable car prefabs, indexed by StayCar.ID.
    public Transform[] cars;

    void Awake()
    {
        instance = this;
    }

    public Transform SwitchCar2(Transform parkedCar, int id)
    {
        Transform car = Instantiate(cars[id], parkedCar.position, parkedCar.rotation);

        SitInCarController parkedSeat = parkedCar.GetComponentInChildren<SitInCarController>();
        SitInCarController seat = car.GetComponentInChildren<SitInCarController>();

        // The player may be inactive while seated, so it is looked at besides the active characters.
        List<GTAThirdPersonCharacter> characters = new List<GTAThirdPersonCharacter>(FindObjectsOfType<GTAThirdPersonCharacter>());
        if (CharParameters_Kostil.inst)
            characters.Add(CharParameters_Kostil.inst.GetComponent<GTAThirdPersonCharacter>());
        foreach (GTAThirdPersonCharacter character in characters)
        {
            if (character && character.SitInCarController == parkedSeat)
                character.SitInCar(seat);
        }

        Destroy(parkedCar.gameObject);
        return car;
    }
}
