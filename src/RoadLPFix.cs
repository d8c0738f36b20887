/*
 * Init copies this object's shadowOffset onto every LightProbeFix component found on a collider in
 * the "LightProbeFix" layer. It searches a sphere of radius 200 whose centre is 200 units along
 * world forward from this object.
 */
using UnityEngine;

public class RoadLPFix : MonoBehaviour
{

    [SerializeField]
    public Vector3 shadowOffset;

    void Init()
    {
        Debug.Log("RoadLPFix INIT()");

        Collider[] hitColliders = Physics.OverlapSphere(transform.position + Vector3.forward * 200f, 200, LayerMask.GetMask("LightProbeFix"));
        foreach (Collider coll in hitColliders)
        {
            Debug.Log("Found hit!");
            LightProbeFix LPFix = coll.GetComponent<LightProbeFix>();
            if (LPFix != null)
            {
                LPFix.shadowOffset = shadowOffset;
            }
        }
    }
}
