using UnityEngine;

public class rotate : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The tilt turns in local space and the spin around world up, so the spin axis stays
        // vertical.
        transform.Rotate(Vector3.right * Time.deltaTime * 20);
        transform.Rotate(Vector3.up * Time.deltaTime * 20, Space.World);
    }
}
