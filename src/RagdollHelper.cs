/*
 * Wraps every joint, rigidbody and collider under a root object. The constructor freezes all
 * rigidbodies as kinematic with no gravity. TurnOn frees them, clears their velocity and pushes
 * each one outward from a point, which defaults to the root's position with zero force.
 */
using UnityEngine;

[System.Serializable]
public class RagdollHelper
{
	public GameObject rootObject;
	public CharacterJoint[] joints;
	public Rigidbody[] rbs;
	public Collider[] colliders;

	public RagdollHelper(GameObject _rootObject)
	{
		rootObject = _rootObject;
		joints = rootObject.GetComponentsInChildren<CharacterJoint>();
		rbs = rootObject.GetComponentsInChildren<Rigidbody>();
		colliders = rootObject.GetComponentsInChildren<Collider>();

        foreach (var rb in rbs)
        {
            rb.isKinematic = true;
            rb.constraints = RigidbodyConstraints.FreezeAll;
            rb.useGravity = false;
        }

    }

    public void TurnOn()
    {
        TurnOn(0);
    }

    public void TurnOn(Vector3 explosionPosition, float explosionForce)
    {
        foreach (var rb in rbs)
        {
            rb.constraints = RigidbodyConstraints.None;
            rb.isKinematic = false;
            rb.useGravity = true;
            rb.velocity = Vector3.zero;
        }
        // All bodies are freed before any force is added, since explosion force only acts on
        // non-kinematic bodies.
        foreach (var rb in rbs)
        {
            rb.AddExplosionForce(explosionForce, explosionPosition, 100f);
        }

    }

    public void TurnOn(float explosionForce)
    {
        TurnOn(rootObject.transform.position, explosionForce);
    }
}
