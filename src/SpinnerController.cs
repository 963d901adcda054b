/*
 * Spins this object from mouse drags and passes its rotation and a deflection direction to a VFX
 * Graph.
 */
using UnityEngine;
using UnityEngine.VFX;

public class SpinnerController : MonoBehaviour
{
    public float spinSpeed = 100f;       
    public VisualEffect visualEffect;    
    private Vector3 lastMousePosition;   
    private Vector3 spinDirection;       

    void Start()
    {
        lastMousePosition = Input.mousePosition;
    }

    void Update()
    {
        HandleMouseInput();

        RotateSpinner();

        visualEffect.SetVector3("SpinnerPosition", transform.rotation.eulerAngles);
    }

    void HandleMouseInput()
    {
        if (Input.GetMouseButton(0))  
        {
            Vector3 mouseDelta = Input.mousePosition - lastMousePosition;
            // A drag of (3,4) pixels gives (0.8,-0.6,0), about 80 and -60 degrees per second
            // around X and Y at spinSpeed 100; the value is kept after release, so spinning
            // continues.
            spinDirection = new Vector3(mouseDelta.y, -mouseDelta.x, 0).normalized; 
            // Updated only while held, so a new drag's first delta is measured from where the last
            // drag ended.
            lastMousePosition = Input.mousePosition;
        }
    }

    void RotateSpinner()
    {
        transform.Rotate(spinDirection * spinSpeed * Time.deltaTime, Space.World);
    }

    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Particle"))
        {
     
            Vector3 deflectionDirection = other.transform.position - transform.position;
            deflectionDirection.Normalize();

            visualEffect.SetVector3("DeflectionDirection", deflectionDirection);
        }
    }
}
