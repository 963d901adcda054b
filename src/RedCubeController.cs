/*
 * Moves this object across the world XZ plane each frame from W, A, S and D, at moveSpeed units
 * per second.
 */
using UnityEngine;

public class RedCubeController : MonoBehaviour
{
    public float moveSpeed = 5f;

    void Update()
    {
        float moveX = 0f;
        float moveZ = 0f;

      
        if (Input.GetKey(KeyCode.W))
        {
            moveZ = 1f;
        }

        if (Input.GetKey(KeyCode.S))
        {
            moveZ = -1f;
        }

  
        if (Input.GetKey(KeyCode.A))
        {
            moveX = -1f;
        }

       
        if (Input.GetKey(KeyCode.D))
        {
            moveX = 1f;
        }

        // Holding W and D gives (1,0,1), so a diagonal step covers about 1.41 times moveSpeed.
        Vector3 moveDirection = new Vector3(moveX, 0, moveZ) * moveSpeed * Time.deltaTime;
        transform.Translate(moveDirection, Space.World);
    }
}
