/*
 * Links a portal to the biome camera at index minus one, so index 1 maps to BiomeCameras[0]. On
 * start it asks that camera's FakePropGenerator for a prop, drives that camera's field of view
 * from the main camera's distance, and destroys the portal once it is 10 units behind.
 */
using System.Collections.Generic;
using UnityEngine;

public class PortalIndex : MonoBehaviour
{
    public int index;
    public ParticleSystem PrePortalEffect;

    // Start is called before the first frame update
    void Start()
    {
        Camera.main.GetComponent<BiomeManager>().BiomeCameras[index - 1].GetComponent<FakePropGenerator>().GenerateProp();
    }

    // Update is called once per frame
    void Update()
    {
        if (Vector3.Distance(Camera.main.transform.position, this.transform.position) < 300.0f)
        {
            // At distance 300 the view is 21 degrees, at 100 it is 67, and at 0 it is 90; beyond
            // 300 it stays at 20.
            Camera.main.GetComponent<BiomeManager>().BiomeCameras[index - 1].GetComponent<Camera>().fieldOfView = -0.23f * Vector3.Distance(Camera.main.transform.position, this.transform.position) + 90.0f;
        }
        else
        {
            Camera.main.GetComponent<BiomeManager>().BiomeCameras[index - 1].GetComponent<Camera>().fieldOfView = 20.0f;
        }
        
        if (transform.position.z < Camera.main.transform.position.z - 10.0f)
        {
            GameManagerScript.all_obj.Remove(this.gameObject);
            Destroy(this.gameObject);

        }
    }

    void OnDestroy()
    {
    }
}
