/*
 * On Awake, puts one entry of materials, picked by RandomItem, on the renderer if the array has
 * any; SetMaterial records the chosen material in appliedMaterial and assigns it.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class RandomTexture : MonoBehaviour
{
    public Material[] materials;
    public Material appliedMaterial;

    Renderer renderer;

    private void Awake()
    {
        renderer = GetComponent<Renderer>();
        if (materials != null && materials.Length > 0)
        {
            SetMaterial(materials.RandomItem());
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetMaterial(Material mat)
    {
        appliedMaterial = mat;
        renderer.material = mat;
    }
}
