/*
 * Pre-creates max_particles inactive smoke objects into a static pool. While emit is set, each
 * frame takes one object per snowball from the front of the pool, activates it at that snowball
 * and removes it from the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomPartcicleSystem : MonoBehaviour
{
    public bool emit;
    public GameObject SnowSmokePrefab;
    /// <summary>
    /// Static, so the pool is shared by every instance of this component.
    /// </summary>
    public static List<GameObject> AllSmoke = new List<GameObject>();
    public int max_particles;
    private List<Vector3> LastPos = new List<Vector3>();


    void Start()
    {
        for (int i = 0; i < max_particles; i++)
        {
            GameObject temp = Instantiate(SnowSmokePrefab, Vector3.zero, Quaternion.identity);
            AllSmoke.Add(temp);
            temp.SetActive(false);
        }
    }

    void Update()
    {
        if (emit)
        {
            foreach (GameObject item in GetComponent<GameManagerScript>().Snowballs)
            {
                // Emission for a snowball is skipped once the pool is empty.
                if (AllSmoke.Count > 0)
                {
                    AllSmoke[0].SetActive(true);
                    AllSmoke[0].transform.position = item.transform.position;
                    AllSmoke.Remove(AllSmoke[0]);
                }
            }
        }
    }
}
