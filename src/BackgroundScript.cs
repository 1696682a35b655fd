/*
 * Moves a side mountain backdrop each physics tick and recycles it. The material and its start and
 * end colours come from the current biome in BiomeManager. The mountain drifts back by a fraction
 * of the camera's forward step. Its distance behind start_bg sets how far it sits out to the side,
 * its height and its scale. Once it passes target, it spawns a random replacement at start_bg on
 * the same side and destroys itself. Its colour blends from start to end colour as it travels from
 * start_bg to target.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundScript : MonoBehaviour
{
    public int MaterialIndex;
    public bool Left;
    public bool Right;
    public Transform target;
    public Transform start_bg;

    Color StartColor;
    Color EndColor;

    Vector3 CameraStartPos;

    float x_pos;
    float y_pos;
    float z_pos;
    float new_scale;

    Vector3 mLastPosition;
    public float speed;
    float last_speed;
    float distanceForward;
    public float debug;

    void Awake()
    {
        // MaterialIndex is 1-based; a value of 1 selects the first material in the biome's list.
        this.GetComponent<Renderer>().material = Camera.main.GetComponent<BiomeManager>().BG_materials[Camera.main.GetComponent<BiomeManager>().currentBiome].myList[(MaterialIndex-1)];
        this.GetComponent<Renderer>().material.color = Camera.main.GetComponent<BiomeManager>().DaytimeManagers[Camera.main.GetComponent<BiomeManager>().currentBiome].MountainsStartColor;
        
        if (Right)
        {
            // Right-side mountains are mirrored by negating the x scale; FixedUpdate keeps this
            // through -new_scale.
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }


        // Seeds the camera tracking, so the first tick's delta is measured from the spawn position
        // rather than from the origin.
        mLastPosition = Camera.main.transform.position;
    }

    void FixedUpdate()
    {
        // Reading material below makes a copy of the biome's material each tick, so the copy from
        // the last tick is destroyed first.
        Destroy(this.GetComponent<Renderer>().material);
        this.GetComponent<Renderer>().material = Camera.main.GetComponent<BiomeManager>().BG_materials[Camera.main.GetComponent<BiomeManager>().currentBiome].myList[(MaterialIndex-1)];
        EndColor = Camera.main.GetComponent<BiomeManager>().DaytimeManagers[Camera.main.GetComponent<BiomeManager>().currentBiome].MountainsEndColor;
        StartColor = Camera.main.GetComponent<BiomeManager>().DaytimeManagers[Camera.main.GetComponent<BiomeManager>().currentBiome].MountainsStartColor;

        
        // Only forward motion updates distanceForward. If the camera stops or moves back, the last
        // forward step is kept and the drift continues at that rate.
        if (Camera.main.transform.position.z - mLastPosition.z > 0)
        {
            distanceForward = Camera.main.transform.position.z - mLastPosition.z;
        }

        
        mLastPosition = Camera.main.transform.position; 

        x_pos = transform.position.x;
        y_pos = transform.position.y; 
        z_pos = transform.position.z;
        new_scale = Mathf.Abs(transform.localScale.x);
        

        // The mountain moves along z opposite to the camera by a 24th of the camera's step.
        z_pos -= distanceForward / 24;


        // Counts how far the mountain sits behind start_bg in steps of 7.5 units; 75 units back
        // gives 10.
        float ratio = (start_bg.transform.position.z - transform.position.z) / (7.5f);

        if (Left)
        {
            // Once past target, a random prefab replaces this one at start_bg depth on the same
            // side, inherits target and start_bg, and takes its place in all_obj. Destroy is
            // deferred, so the rest of this tick still runs.
            if (transform.localPosition.z < target.localPosition.z)
            {
                GameObject GO = Instantiate(Camera.main.GetComponent<GameManagerScript>().MountainsPrefabs[Random.Range(0, Camera.main.GetComponent<GameManagerScript>().MountainsPrefabs.Count)], transform.parent,true);
                GameManagerScript.all_obj.Add(GO);
                GO.transform.position = new Vector3(-50, start_bg.transform.position.y - 500 + ratio * 100, start_bg.transform.position.z + distanceForward);
                GO.transform.rotation = transform.rotation;
                GO.GetComponent<BackgroundScript>().Left = true;
                GO.GetComponent<BackgroundScript>().Right = false;
                GO.GetComponent<BackgroundScript>().target = target;
                GO.GetComponent<BackgroundScript>().start_bg = start_bg;
                GameManagerScript.all_obj.Remove(this.gameObject);
                Destroy(this.gameObject);
            }
            // Moves outward quadratically: ratio 10 gives x = -100/2.2, about -45.5.
            x_pos = -ratio * ratio / 2.2f;
        }

        if (Right)
        {
            if (transform.localPosition.z < target.localPosition.z)
            {
                GameObject GO = Instantiate(Camera.main.GetComponent<GameManagerScript>().MountainsPrefabs[Random.Range(0, Camera.main.GetComponent<GameManagerScript>().MountainsPrefabs.Count)], transform.parent,true);
                GameManagerScript.all_obj.Add(GO);
                GO.transform.position = new Vector3(50, start_bg.transform.position.y - 500 + ratio * 100, start_bg.transform.position.z + distanceForward);
                GO.transform.rotation = transform.rotation;
                GO.GetComponent<BackgroundScript>().Right = true;
                GO.GetComponent<BackgroundScript>().Left = false;
                GO.GetComponent<BackgroundScript>().target = target;
                GO.GetComponent<BackgroundScript>().start_bg = start_bg;
                GameManagerScript.all_obj.Remove(this.gameObject);
                Destroy(this.gameObject);
            }
            x_pos = ratio * ratio / 2.2f;
        }


        debug = ratio;
        // Scale grows linearly from 550; ratio 10 gives 605.
        new_scale = ratio * 5.5f + 550;

        y_pos = start_bg.transform.position.y - 500 + ratio * 20;


        // Height rises 20 per ratio step from 500 below start_bg and is capped 234 below it, a cap
        // reached once ratio passes 13.3.
        if (y_pos > (start_bg.transform.position.y - 234))
        {
            y_pos = start_bg.transform.position.y - 234;
        }

        transform.position = new Vector3(x_pos, y_pos, z_pos);


        // Only Left gets a positive uniform scale; any other mountain, including Right, is
        // mirrored.
        if (Left)
        {
            transform.localScale = Vector3.one * new_scale;
        }
        else
        {
            transform.localScale = new Vector3(-new_scale, new_scale, new_scale);
        }

        // Gives 0 at start_bg depth and 1 at target; Color32.Lerp clamps t to that range.
        float distance_ratio = ((transform.position.z - start_bg.position.z) / (target.position.z - start_bg.position.z));
        this.GetComponent<Renderer>().material.color = Color32.Lerp(StartColor, EndColor, distance_ratio);

    }

    void OnDestroy()
    {
        // Frees this object's material copy when the mountain is removed.
        Destroy(this.GetComponent<Renderer>().material);
    }
}
