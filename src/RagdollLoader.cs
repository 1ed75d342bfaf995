/*
 * Swaps a model for a ragdoll copy: Load spawns the ragdoll prefab beside this object, copies each
 * bone's pose onto it and hides this object. The explosion and punch variants then push the new
 * ragdoll's bodies.
 */
using UnityEngine;

public class RagdollLoader : MonoBehaviour 
{
    public GameObject ragdoll;

    public GameObject newModel;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public Transform Load()
    {
        newModel = Instantiate(ragdoll, transform.position, transform.rotation);
        newModel.transform.parent = transform.parent;
        Transform[] bones = GetComponentsInChildren<Transform>();
        Transform[] newBones = newModel.GetComponentsInChildren<Transform>();
        Transform rootBone = null;
        // Bones are paired by their order in GetComponentsInChildren, so the prefab needs the same
        // hierarchy as this model; the last bone whose name contains "Hips" or "hips" becomes the
        // root that is returned.
        for (int i = 0; i < bones.Length; i++)
        {
            newBones[i].position = bones[i].position;
            newBones[i].rotation = bones[i].rotation;
            newBones[i].localScale = bones[i].localScale;
            if(newBones[i].name.Contains("Hips") || newBones[i].name.Contains("hips"))
            {
                rootBone = newBones[i];
            }
        }

        this.gameObject.SetActive(false);
        return rootBone;
    }

    public void ExplosionLoad(Vector3 explosionPosition, float explosionForce)
    {
        Load();

        Rigidbody[] rigidbodies = newModel.GetComponentsInChildren<Rigidbody>();
        foreach (var rb in rigidbodies)
        {
            rb.AddExplosionForce(explosionForce, explosionPosition, 100f);
        }
    }

    public void PunchLoad(Vector3 explosionPosition, float explosionForce)
    {
        Transform rootBone = Load();
        if(rootBone != null)
        {
            var rb = rootBone.GetComponent<Rigidbody>();
            if(rb != null)
            {
                // Only the root body gets a velocity, pointing away from the hit point with speed
                // explosionForce.
                rb.velocity = (rootBone.position - explosionPosition).normalized * explosionForce;
            }
        }
    }
}
