/*
 * Keeps two particle systems sitting on two cubes and turns each toward the other cube every
 * frame.
 */
using UnityEngine;

public class ParticleStreamController : MonoBehaviour
{
    public Transform redCube;
    public Transform greenCube;
    public ParticleSystem redCubeParticles;
    public ParticleSystem greenCubeParticles;

    void Start()
    {
       
        redCubeParticles.transform.position = redCube.position;
        greenCubeParticles.transform.position = greenCube.position;
    }

    void Update()
    {
        
        // Y is zeroed so the streams aim only horizontally; for red at (0,0,0) and green at
        // (3,5,4), red faces (3,0,4).
        Vector3 redToGreenDirection = new Vector3(greenCube.position.x - redCube.position.x, 0, greenCube.position.z - redCube.position.z);
        Vector3 greenToRedDirection = new Vector3(redCube.position.x - greenCube.position.x, 0, redCube.position.z - greenCube.position.z);

        redCubeParticles.transform.rotation = Quaternion.LookRotation(redToGreenDirection);

        greenCubeParticles.transform.rotation = Quaternion.LookRotation(greenToRedDirection);

       
        // Positions are copied again each frame so the emitters follow the cubes as they move.
        redCubeParticles.transform.position = redCube.position;
        greenCubeParticles.transform.position = greenCube.position;
    }
}
