using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace UnityStandardAssets.Characters.ThirdPerson
{
    /// <summary>
    /// The player's control: moves the character from the "Horizontal" and "Vertical" axes, relative to the main
    /// camera when there is one; Left Shift walks.
    /// </summary>
    public class GTAThirdPersonUserControl : MonoBehaviour
    {
        private GTAThirdPersonCharacter m_Character;
        private Transform m_Cam;

        private void Start()
        {
            if (Camera.main != null)
                m_Cam = Camera.main.transform;
            else
                Debug.LogWarning("Warning: no main camera found. Third person character needs a Camera tagged \"MainCamera\", for camera-relative controls.");
            m_Character = GetComponent<GTAThirdPersonCharacter>();
        }

        private void FixedUpdate()
        {
            float h = CrossPlatformInputManager.GetAxis("Horizontal");
            float v = CrossPlatformInputManager.GetAxis("Vertical");

            Vector3 move;
            if (m_Cam != null)
                move = v * Vector3.Scale(m_Cam.forward, new Vector3(1, 0, 1)).normalized + h * m_Cam.right;
            else
                move = v * Vector3.forward + h * Vector3.right;

            if (Input.GetKey(KeyCode.LeftShift))
                move *= 0.5f;

            m_Character.Move(move, false, false);
        }
    }
}
