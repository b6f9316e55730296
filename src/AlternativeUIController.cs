using UnityEngine;

using UnityStandardAssets.CrossPlatformInput;

using UnityStandardAssets.Characters.ThirdPerson;
public class AlternativeUIController : MonoBehaviour {
    private GTAThirdPersonCharacter m_Character;
    private Transform m_Cam;
    private Vector3 m_CamForward;
    private Vector3 m_Move;
    private bool m_Jump;

    private void Start() {
        
        if (Camera.main != null) {
            m_Cam = Camera.main.transform;
        } else {
            Debug.LogWarning( "Warning: no main camera found. Third person character needs a Camera tagged \"MainCamera\", for camera-relative controls.");
        }
        m_Character = GetComponent<GTAThirdPersonCharacter>();
    }


    private void FixedUpdate() {
        float h = 0;
        
        if (Input.GetMouseButton(0)) {
                h = 1;
        }

        float v = 0;
        if (Mathf.Abs(Input.acceleration.x) > 0.3f) {
            v = Input.acceleration.x;
        }

        if (m_Cam != null) {
            m_CamForward = Vector3.Scale(m_Cam.forward, new Vector3(1, 0, 1)).normalized;
            m_Move = h * m_CamForward + v * m_Cam.right;
        } else {
            m_Move = h * Vector3.forward + v * Vector3.right;
        }
#if !MOBILE_INPUT
        if (Input.GetKey(KeyCode.LeftShift)) m_Move *= 0.5f;
#endif
        m_Character.Move(m_Move, false, false);
    }
}
