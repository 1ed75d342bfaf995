using UnityEngine;

/// <summary>
/// Something that breaks once its strength is used up; the broken pieces fly off with the hit's
/// force.
/// </summary>
public class Breakeable : MonoBehaviour
{
    public float strength = 1f;
    public GameObject brokenPrefab;

    bool broken;

    public void Break(Vector3 force, float damage)
    {
        strength -= damage;
        // Destroy waits for the end of the frame, so a second hit in the same frame is ignored.
        if (strength > 0f || broken) return;
        broken = true;
        if (brokenPrefab != null)
        {
            GameObject pieces = Instantiate(brokenPrefab, transform.position, transform.rotation);
            foreach (Rigidbody rb in pieces.GetComponentsInChildren<Rigidbody>())
            {
                rb.velocity = force;
            }
        }
        Destroy(gameObject);
    }
}
