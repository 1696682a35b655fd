/*
 * Per-prop settings and lifecycle for placed scenery. On enable a prop gets a random size between
 * min_size and max_size. Unless it is a big prop, it also gets a rotation and an entry in
 * GameManagerScript.all_obj. Once the main camera passes it, it is returned to a pool or
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class PropOptions : MonoBehaviour
{
    public float min_size;
    public float max_size;
    public bool random_rot;
    public bool face_player_rot;
    public bool hit_normal;
    public bool big_props;
    public bool fake_prop;

    [HideInInspector]
    public int index;

    void OnEnable()
    {
        if (big_props == false)
        {
            GameManagerScript.all_obj.Add(this.gameObject);
        }
        transform.localScale = Vector3.one * Random.Range(min_size, max_size);

        if (big_props == false)
        {
            if (random_rot)
            {
                transform.rotation = Quaternion.Euler(new Vector3(Random.Range(-180f, 180f), Random.Range(-180f, 180f), Random.Range(-180f, 180f)));
            }
            else
            {
                if (face_player_rot)
                {
                    // Keeps the current x and z tilt and turns yaw up to 30 degrees either way.
                    transform.localRotation = Quaternion.Euler(new Vector3(transform.localEulerAngles.x, Random.Range(-30f, 30f), transform.localEulerAngles.z));
                }
                else
                {
                    // The int overload of Random.Range gives whole-degree tilts from -10 to 9; yaw
                    // can be any angle.
                    transform.rotation = Quaternion.Euler(new Vector3(Random.Range(-10, 10), Random.Range(-180f, 180f), Random.Range(-10, 10)));
                }
            }
        }
    }

    private void OnDisable()
    {
        GameManagerScript.all_obj.Remove(this.gameObject);
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // At 50 units behind the camera, a pooled prop goes back to the current biome generator's
        // RouleMaPool at the index GenerateProp stored, and is deactivated; OnDisable then drops
        // it from all_obj. Fake props with x under 2000 are destroyed instead. Big props are
        // destroyed only at 600 units behind.
        if (transform.position.z < Camera.main.transform.position.z-50.0f && big_props == false)
        {
            if (fake_prop && transform.position.x < 2000.0f)
            {
                GameManagerScript.all_obj.Remove(this.gameObject);
                Debug.Log(transform.position.x);
                Destroy(this.gameObject);
            }
            else
            {
                if (!fake_prop)
                {
                    Camera.main.GetComponent<BiomeManager>().PropsGenerators[Camera.main.GetComponent<BiomeManager>().currentBiome].GetComponent<PropsProceduralGeneration>().RouleMaPool[index].Add(gameObject);
                    this.gameObject.SetActive(false);
                }
            }
        }

        if (big_props)
        {
            if (transform.position.z < Camera.main.transform.position.z - 600.0f)
            {
                GameManagerScript.all_obj.Remove(this.gameObject);
                Destroy(this.gameObject);
            }
        }
    }
}
