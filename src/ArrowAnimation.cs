/*
 * Keeps a marker hovering above a followed Transform while its first child bobs up and down
 * between two bounds and spins. Awake caches the child and the renderer. Start and
 * UpdateNewArrowPosition derive the bounds from the child's current local height, and Update moves
 * everything each frame. The marker destroys itself once the target is gone or once it is
 * disabled.
 */
using UnityEngine;

public class ArrowAnimation : MonoBehaviour
{
    /// <summary>
    /// Bob direction: true moves the child toward the upper bound, false toward the lower bound, so
    /// the first motion is downward.
    /// </summary>
    private bool verticalDirection;
    public Transform targetGoal;

    private float targetUpPosition;
    private float targetDownPosition;
    private Transform m_transformTaget;

    public Vector3 deltaRotate;
    public float speedVertical = 1;
    public float distanceVertical = 10;

    private Transform m_transform;
    public float height = 2.4f;
    MeshRenderer m_meshRenderer;
    void OnDisable()
    {
        // Unity's bool conversion is false for an already destroyed object, so disabling destroys
        // the marker instead of only hiding it.
        if (this.gameObject)
            Destroy(this.gameObject);
    }

    void Awake()
    {
        // Requires at least one child; the first child bobs and spins, while this transform only
        // follows the target.
        m_transformTaget = this.transform.GetChild(0);
        m_transform = this.transform;
        m_meshRenderer = GetComponentInChildren<MeshRenderer>();
    }

    void Start()
    {
        Vector3 localPos = m_transformTaget.localPosition;
        // For example, a child at local y 0 with distanceVertical 10 gives bounds 10 and -10.
        targetUpPosition = localPos.y + distanceVertical;
        targetDownPosition = localPos.y - distanceVertical;
    }

    void Update()
    {
        if (!targetGoal)
        {
            Destroy(this.gameObject);
            return;
        }
        // Hides the marker while the target is inactive in the hierarchy and skips all motion
        // until the target is active again.
        m_meshRenderer.enabled = targetGoal.gameObject.activeInHierarchy;
        if (!m_meshRenderer.enabled) {
            return;
        }
        m_transform.position = targetGoal.position + Vector3.up*height;
        if (verticalDirection)
        {
            Vector3 newPosition = m_transformTaget.localPosition;
            // MoveTowards never overshoots, so y lands exactly on the bound and the test below
            // flips direction; at speed 1 and bounds of ±10 a full sweep takes 20 seconds.
            newPosition.y = Mathf.MoveTowards(newPosition.y, targetUpPosition, Time.deltaTime * speedVertical);
            m_transformTaget.localPosition = newPosition;
            if (newPosition.y >= targetUpPosition)
            {
                verticalDirection = !verticalDirection;
            }
            // The spin sign follows the bob direction, so the rotation reverses at each bound.
            m_transformTaget.Rotate(deltaRotate * Time.deltaTime);
        }
        else
        {
            Vector3 newPosition = m_transformTaget.localPosition;
            newPosition.y = Mathf.MoveTowards(newPosition.y, targetDownPosition, Time.deltaTime * speedVertical);
            m_transformTaget.localPosition = newPosition;
            if (newPosition.y <= targetDownPosition)
            {
                verticalDirection = !verticalDirection;
            }
            m_transformTaget.Rotate(-deltaRotate * Time.deltaTime);
        }
    }

    /// <summary>
    /// Recomputes the bounds from the child's current local y, which may be mid-bob, so the band
    /// re-centres on that point.
    /// </summary>
    public void UpdateNewArrowPosition(Transform target, float height)
    {
        this.height = height;
        targetGoal = target;

        Vector3 localPos = m_transformTaget.localPosition;
        targetUpPosition = localPos.y + distanceVertical;
        targetDownPosition = localPos.y - distanceVertical;
    }
}
