// Stand-in for the third-party car camera: keeps behind and above the player's car while enabled.
using UnityEngine;

public class RCC_Camera : MonoBehaviour
{
    public static RCC_Camera Instance;

    public GameObject playerCar;
    public float distance = 6f;
    public float height = 2f;

    void Awake()
    {
        Instance = this;
    }

    public void SetPlayerCar(GameObject car)
    {
        playerCar = car;
    }

    void LateUpdate()
    {
        if (playerCar)
        {
            Transform car = playerCar.transform;
            transform.position = car.position - car.forward * distance + Vector3.up * height;
            transform.LookAt(car.position);
        }
    }
}
