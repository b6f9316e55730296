/*
 * Hydrant that turns itself off beyond 50 units from the main camera, checking once a second. Once
 * its FixedJoint is gone, it removes its model after 5 seconds and activates the hose particle
 * object.
 */
using UnityEngine;

public class GidrantLife : MonoBehaviour
{
    private FixedJoint _fixedJointGidrant;
    private Transform _gidrantModel, _gidrantHose;

    void Start()
    {
        _fixedJointGidrant = GetComponentInChildren<FixedJoint>();
        _gidrantModel = _fixedJointGidrant.transform;
        _gidrantHose = GetComponentInChildren<ParticleSystem>(true).transform;


        InvokeRepeating("SwitchByDistance", 0, 1);

    }

    void SwitchByDistance()
    {
        if (Vector3.Distance(transform.position, Camera.main.transform.position) > 50)
        {
            gameObject.SetActive(false);
        }
        else
            gameObject.SetActive(true);
    }

    void Update()
    {
        // Nothing happens while the joint exists. Nulling _gidrantModel makes the teardown run
        // only once.
        if (_fixedJointGidrant != null)
            return;

        if (_gidrantModel != null)
        {
            Destroy(_gidrantModel.gameObject, 5);
            _gidrantModel = null;
            _gidrantHose.gameObject.SetActive(true);
        }
    }
}
