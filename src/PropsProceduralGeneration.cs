/*
 * Places scenery for a biome as the run goes on. Each Update compares
 * GameManagerScript.TotalDistance with three separate distance triggers: one places batches of
 * pooled props through GenerateProp, and the other two instantiate a big prop or a portal by
 * casting a ray down ahead of this object. Placed pool props leave RouleMaPool until PropOptions
 * puts them back, and ClearPool destroys everything created here.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pooled scenery for one biome. Props and probability are parallel lists. Each pool holds
/// probability times 100 copies, and a pool that runs dry places nothing until props return.
/// </summary>
public class PropsProceduralGeneration : MonoBehaviour
{
    /// <summary>
    /// One list per entry of Props, at the same index, holding the inactive copies ready to place.
    /// </summary>
    public List<List<GameObject>> RouleMaPool = new List<List<GameObject>>();
    /// <summary>
    /// Every object created here, pooled or not, so that ClearPool can destroy them all.
    /// </summary>
    private List<GameObject> AllProps = new List<GameObject>();
    public List<GameObject> Props;
    public List<float> probability;
    public List<GameObject> BIG_Props;
    public List<GameObject> Portals;

    // LE SYSTEME DES PROPS: 
    // Chaque props a un certain % de chance d'apparaître, si on instantiait 10 fois le même props c'est link øvec probability
    // BIG_Props sont plus rare 

    //Portal Sytem
    private float last_props_distance;
    /// <summary>
    /// The last_* fields hold TotalDistance at each kind's last placement; they start at 0, so the
    /// first batch of props comes once TotalDistance passes 200.
    /// </summary>
    private float last_big_props_distance;
    private float last_portal_distance;
    private float distance_trigger;
    private float big_props_distance_trigger;
    private float portal_distance_trigger;

    void OnEnable()
    {
        distance_trigger = 200.0f;
        // Integer ranges: the first big prop comes after 1000 to 1999 units and the first portal
        // after 200 to 399.
        big_props_distance_trigger = Random.Range(1000, 2000);
        portal_distance_trigger = Random.Range(200, 400);
        for (int i = 0; i < Props.Count; i++)
        {
            RouleMaPool.Add(new List<GameObject>());
            // The loop test rounds up: a probability of 0.25 gives 25 copies, and 0.255 gives 26.
            for (int j = 0; j < probability[i] * 100.0f; j++)
            {
                GameObject prop = Instantiate(Props[i], Vector3.zero, Quaternion.identity);
                RouleMaPool[i].Add(prop);
                AllProps.Add(prop);
            }
        }
    }

    /// <summary>
    /// Places up to three props in a chain, each 40 to 119 units from the one before, starting at
    /// last_obj. The loop bound calls Random.Range on every check. A ray that hits a collider not
    /// tagged Ground retries the step, while a ray that hits nothing does not.
    /// </summary>
    public void GenerateProp(GameObject last_obj)
    {
        for (int i = 0; i < Random.Range(1, 4); i++)
        {
            // Random Spawning in Circle
            Vector2 test_spawn = new Vector2(last_obj.transform.position.x, last_obj.transform.position.z) + Random.insideUnitCircle * Random.Range(40, 120);

            if (Random.value < 0.3)
            {
                test_spawn += Random.insideUnitCircle * Random.Range(40, 120);
            }

            // Send a raycast to find the floor
            RaycastHit terrain;
            if (Physics.Raycast(new Vector3(test_spawn.x, this.gameObject.transform.position.y, test_spawn.y), -Vector3.up, out terrain, 200.0f))
            {
                if (terrain.transform.tag == "Ground")
                {
                    // Select a random object in the pools
                    GameObject NewProp;
                    List<int> validIndices = new List<int>();
                    float randomValue = Random.value;
                    int j = 0;
                    // With probabilities 0.5 and 0.1, a draw of 0.3 allows only the first pool,
                    // and a draw of 0.05 makes both equally likely.
                    foreach (float p in probability)
                    {
                        // Only props whose probability is at least a random draw are candidates,
                        // so higher values are picked more often. If none qualify, or the pool
                        // picked is empty, no prop is placed here.
                        if (p >= randomValue)
                        {
                            validIndices.Add(j);
                        }
                        j++;
                    }
                    if (validIndices.Count == 0)
                    {
                        continue;
                    }
                    int indexPool = validIndices[Random.Range(0, validIndices.Count)];
                    if (RouleMaPool[indexPool].Count == 0)
                    {
                        continue;
                    }
                    NewProp = RouleMaPool[indexPool][0];
                    NewProp.transform.position = terrain.point;
                    // Surface-aligned props face the ground normal, are pitched 90 degrees, and
                    // get a random spin about their own y axis.
                    if (NewProp.GetComponent<PropOptions>().hit_normal)
                    {
                        NewProp.transform.rotation = Quaternion.LookRotation(terrain.normal);
                        NewProp.transform.localRotation = Quaternion.Euler(NewProp.transform.localEulerAngles.x + 90.0f, NewProp.transform.localEulerAngles.y, NewProp.transform.localEulerAngles.z);
                        NewProp.transform.Rotate(new Vector3(0.0f, Random.Range(-180, 180), 0.0f), Space.Self);
                    }
                    NewProp.SetActive(true);
                    // The pool index travels with the prop so that PropOptions can return it to
                    // the same list.
                    NewProp.GetComponent<PropOptions>().index = indexPool;
                    RouleMaPool[indexPool].Remove(NewProp);
                    last_obj = NewProp;
                }
                else
                {
                    i--;
                }
            }
        }
    }

    /// <summary>
    /// Destroys every prop, big prop and portal made here, whether placed or pooled, then empties
    /// the lists and disables this object. Enabling it again rebuilds the pools.
    /// </summary>
    public void ClearPool()
    {
        Debug.Log("Clear Pool");
        foreach (GameObject go in AllProps)
        {
            GameManagerScript.all_obj.Remove(go);
            Destroy(go);
        }
        RouleMaPool.Clear();
        AllProps.Clear();
        GameManagerScript.all_obj.Remove(this.gameObject);
        this.gameObject.SetActive(false);
    }

    void Update()
    {
        //Generate Props on trigger
        if (Camera.main.GetComponent<GameManagerScript>().TotalDistance - last_props_distance > distance_trigger)
        {
            // Usually 0 to 7 props per batch, but 20 to 39 one time in ten; every call starts from
            // this object's position.
            int RandomProps = Random.Range(0, 8);
            if (Random.value > 0.9f)
            {
                RandomProps = Random.Range(20, 40);
            }
            for (int i = 0; i < RandomProps; i++)
            {
                GenerateProp(this.gameObject);
            }
            // Bigger batches wait longer: a batch of 5 sets the next gap to between 100 and 799
            // units.
            distance_trigger = Random.Range(100 , 300 + RandomProps*100);
            last_props_distance = Camera.main.GetComponent<GameManagerScript>().TotalDistance;
        }

        //Generate Big Props on trigger
        if (Camera.main.GetComponent<GameManagerScript>().TotalDistance - last_big_props_distance > big_props_distance_trigger)
        {
            // Select a random object in the pools
            RaycastHit terrain;
            // Big props are new instances rather than pooled, and the trigger resets even if the
            // ray misses.
            if (Physics.Raycast(new Vector3(Camera.main.GetComponent<GameManagerScript>().currentChunk.transform.position.x, 200.0f, this.gameObject.transform.position.z + 100.0f), -Vector3.up, out terrain, 500.0f))
            {
                GameObject NewProp = Instantiate(BIG_Props[Random.Range(0, BIG_Props.Count)], terrain.point, Quaternion.identity);
                GameManagerScript.all_obj.Add(NewProp);
                AllProps.Add(NewProp);
            }
            big_props_distance_trigger = Random.Range(1000, 2000);
            last_big_props_distance = Camera.main.GetComponent<GameManagerScript>().TotalDistance;
        }

        //Generate Portal on trigger
        if (Camera.main.GetComponent<GameManagerScript>().TotalDistance - last_portal_distance > portal_distance_trigger)
        {
            RaycastHit terrain;
            if (Physics.Raycast(new Vector3(Camera.main.GetComponent<GameManagerScript>().currentChunk.transform.position.x, 200.0f, this.gameObject.transform.position.z + 100.0f), -Vector3.up, out terrain, 500.0f))
            {
                int selectedPortal = -1;
                // Draws again until the portal index differs from BiomeManager.currentBiome.
                while (selectedPortal < 0 || selectedPortal == Camera.main.GetComponent<BiomeManager>().currentBiome)
                {
                    selectedPortal = Random.Range(0, Portals.Count);
                }
                GameObject NewProp = Instantiate(Portals[selectedPortal], new Vector3(terrain.point.x, terrain.point.y+10.0f, terrain.point.z), Quaternion.Euler(new Vector3(90.0f, 180.0f, 0.0f)));             
                GameManagerScript.all_obj.Add(NewProp);
                AllProps.Add(NewProp);
            }
            portal_distance_trigger = Random.Range(1000, 2000);
            last_portal_distance = Camera.main.GetComponent<GameManagerScript>().TotalDistance;
        }

    }
}
