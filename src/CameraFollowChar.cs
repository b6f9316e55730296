/*
 * Third-person follow camera for the player's character. Each physics step it eases toward a spot
 * behind, above and to the right of the target's root, looks at a point 5 units ahead of it, and
 * applies a pitch driven by Mouse Y. When no target is set, it searches for an enabled
 * GTAThirdPersonUserControl and takes a rigidbody under that character as the target.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.CrossPlatformInput;

public class CameraFollowChar : MonoBehaviour
{
    public Rigidbody target;
    public static CameraFollowChar inst;

    Transform _rootTrans;
    const float _minDistance = 0.6f;
    const float _maxDistance = 2f;
    const float _maxXangle = 50;
    const float _minXangle = -50;
    float _curXangle;
    float _defXangle;
    float _distance = 1;
    float _lastFOV = 60;


    void Awake()
    {
        inst = this;

        if (target)
        {
            _rootTrans = target.transform.root;
        }

        _defXangle = (transform.eulerAngles).x;
        _curXangle = (transform.eulerAngles).x;

        _lastFOV = GetComponentInChildren<Camera>().fieldOfView;
    }

    void OnEnable()
    {
        if(_lastFOV > 0)
            GetComponentInChildren<Camera>().fieldOfView = _lastFOV;
    }

    void FixedUpdate()
    {
        if (target)
        {
            // Distance moves toward 0.6 in aim mode and toward 2 otherwise, by a fraction equal to
            // the step time; from 2 with a 0.02 s step, the first drop is 0.028.
            if (TargetImage.IsAimModeOn)
                _distance += (_minDistance - _distance) * Time.fixedDeltaTime;
            else
                _distance += (_maxDistance - _distance) * Time.fixedDeltaTime;

            transform.forward = Vector3.Lerp(transform.forward, _rootTrans.transform.forward, Time.fixedDeltaTime * 10);
            // The offset is 0.5 up and 0.5 to the right of the root, and the Lerp factor of 10
            // times the step time smooths both heading and position.
            transform.position = Vector3.Lerp(transform.position, target.position - _rootTrans.transform.forward * _distance + Vector3.up * 0.5f + _rootTrans.transform.right * 0.5f, Time.fixedDeltaTime * 10);
            transform.LookAt(target.position + _rootTrans.transform.forward * 5);
        }
        else
        {
            GTAThirdPersonUserControl[] characters = FindObjectsOfType<GTAThirdPersonUserControl>();
            foreach (GTAThirdPersonUserControl character in characters)
            {
                if (character != null && character.enabled)
                {
                    // The second rigidbody found under the character becomes the target, and
                    // characters with fewer than two are skipped. If several characters qualify,
                    // the last one wins.
                    if (character.transform.GetComponentsInChildren<Rigidbody>().Length > 1)
                        target = character.transform.GetComponentsInChildren<Rigidbody>()[1];
                    if (target)
                        _rootTrans = target.transform.root;
                }
            }
        }
        _curXangle -= CrossPlatformInputManager.GetAxis("Mouse Y") * 1.2f;
        // Pitch stays within 50 degrees either side of the angle the camera had in Awake.
        _curXangle = Mathf.Clamp(_curXangle, _minXangle + _defXangle, _maxXangle + _defXangle);
        transform.eulerAngles = new Vector3(_curXangle, transform.eulerAngles.y, transform.eulerAngles.z);
    }

}
