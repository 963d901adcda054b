/*
 * Spawns numberOfSpheres prefab copies as children in a grid, applying materials by index, and
 * starts them hidden so SceneManagerScript can reveal them.
 */
using UnityEngine;

public class SphereCreator : MonoBehaviour
{
    public GameObject spherePrefab;
    public int numberOfSpheres = 20;
    public float spacing = 2f;
    public Material[] materials;

    void Start()
    {
        CreateSpheres();
    }

    void CreateSpheres()
    {
        for (int i = 0; i < numberOfSpheres; i++)
        {

            GameObject sphere = Instantiate(spherePrefab, transform);


            // Five per row: i = 7 lands at column 2, row 1, so world position (4, 0.5, 2) with
            // spacing 2.
            float xPosition = (i % 5) * spacing;
            float zPosition = (i / 5) * spacing;

            sphere.transform.position = new Vector3(xPosition, 0.5f, zPosition);

            // Spheres past the end of materials keep the prefab's material.
            if (i < materials.Length)
            {
                sphere.GetComponent<Renderer>().material = materials[i];
            }


            Renderer sphereRenderer = sphere.GetComponent<Renderer>();
            if (sphereRenderer != null)
            {
                sphereRenderer.enabled = false;
            }
        }
    }
}
