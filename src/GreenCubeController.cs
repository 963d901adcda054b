/*
 * Moves this object across the world XZ plane each frame from the arrow keys, at moveSpeed units
 * per second.
 */
using UnityEngine;

public class GreenCubeController : MonoBehaviour
{
    public float moveSpeed = 5f;

    void Update()
    {
        float moveX = 0f;
        float moveZ = 0f;


        if (Input.GetKey(KeyCode.UpArrow))
        {
            moveZ = 1f;
        }


        // Checked after Up, so holding both arrows moves backward; Right likewise wins over Left.
        if (Input.GetKey(KeyCode.DownArrow))
        {
            moveZ = -1f;
        }

   
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            moveX = -1f;
        }

      
        if (Input.GetKey(KeyCode.RightArrow))
        {
            moveX = 1f;
        }

        Vector3 moveDirection = new Vector3(moveX, 0, moveZ) * moveSpeed * Time.deltaTime;
        transform.Translate(moveDirection, Space.World);
    }
}
