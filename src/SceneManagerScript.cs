/*
 * Each frame measures the 3D distance between two cubes, shows it in a text label, shows the
 * spheres under the scene's SphereCreator only while the cubes are closer than activationDistance,
 * and sets both particle streams' velocities toward the other cube. Once the distance drops below
 * switchDistance it starts loading SCENE-2, and a flag keeps that load from being requested again
 * on later frames.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class SceneManagerScript : MonoBehaviour
{
    public Transform redCube;
    public Transform greenCube;
    public TextMeshProUGUI distanceText;
    private SphereCreator sphereCreator;

    public ParticleSystem redCubeParticles;
    public ParticleSystem greenCubeParticles;
    /// <summary>
    /// With the defaults, spheres appear under 2 meters, before the scene switch under 1 meter.
    /// </summary>
    public float activationDistance = 2f;
    public float switchDistance = 1f;
    private bool isSwitchingScene;

    void Start()
    {
        sphereCreator = FindObjectOfType<SphereCreator>();
        if (sphereCreator == null)
        {
            Debug.LogError("SphereCreator script not found in the scene!");
        }
    }

    void Update()
    {
        float distance = Vector3.Distance(redCube.position, greenCube.position);

        UpdateDistanceDisplay(distance);
        ToggleSpheresVisibility(distance);
        UpdateParticleStreamDirections(distance);

        if (distance < switchDistance)
        {
            SwitchToScene2();
        }
    }

    void UpdateDistanceDisplay(float distance)
    {
        // F2 keeps two decimals, so 1.234 shows as 1.23.
        distanceText.text = " Distance between the cubes : " + distance.ToString("F2") + " meters ";
    }

    void ToggleSpheresVisibility(float distance)
    {
        if (distance < activationDistance)
        {
            // GetComponentsInChildren also returns the SphereCreator's own transform and searches
            // every depth, so the tag check is what limits this to spheres.
            foreach (var child in sphereCreator.GetComponentsInChildren<Transform>())
            {
                if (child.CompareTag("Sphere"))
                {
                    Renderer sphereRenderer = child.GetComponent<Renderer>();
                    if (sphereRenderer != null && !sphereRenderer.enabled)
                    {
                        sphereRenderer.enabled = true;
                    }
                }
            }
        }
        else
        {
            foreach (var child in sphereCreator.GetComponentsInChildren<Transform>())
            {
                if (child.CompareTag("Sphere"))
                {
                    Renderer sphereRenderer = child.GetComponent<Renderer>();
                    if (sphereRenderer != null && sphereRenderer.enabled)
                    {
                        sphereRenderer.enabled = false;
                    }
                }
            }
        }
    }

    void SwitchToScene2()
    {
        // Update keeps running while the async load proceeds, so without this flag every frame
        // under switchDistance would start another load.
        if (isSwitchingScene)
        {
            return;
        }
        isSwitchingScene = true;
        SceneManager.LoadSceneAsync("SCENE-2");
    }

    void InitializeParticleStreams()
    {
        redCubeParticles.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        greenCubeParticles.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
    }

    void UpdateParticleStreamDirections(float distance)
    {
        Vector3 redCubePosition = redCube.position;
        Vector3 greenCubePosition = greenCube.position;

        // For red at (0,0,0) and green at (3,0,4) this gives (0.6,0,0.8), which
        // SetParticleDirection scales by 5 to a velocity of (3,0,4).
        Vector3 directionRedToGreen = (greenCubePosition - redCubePosition).normalized;
        Vector3 directionGreenToRed = (redCubePosition - greenCubePosition).normalized;

        SetParticleDirection(redCubeParticles, directionRedToGreen);
        SetParticleDirection(greenCubeParticles, directionGreenToRed);
    }

    void SetParticleDirection(ParticleSystem particleSystem, Vector3 direction)
    {
        // The module is a struct that forwards writes to its particle system, so setting its axes
        // changes the system without assigning the module back.
        var velocityModule = particleSystem.velocityOverLifetime;

        velocityModule.x = direction.x * 5f;
        velocityModule.y = direction.y * 5f;
        velocityModule.z = direction.z * 5f;
    }
}
