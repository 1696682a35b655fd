/*
 * Runs the game loop for a group of rolling snowballs. It spawns, splits and destroys balls, keeps
 * one leader steered by DirectionCube and each follower steered by its own side cube under it, and
 * centres the follow cube on the group. Each frame it streams ground chunks ahead of the leader,
 * measures the distance run, reports it through EventManager.CallOnMovement, and fades the menu in
 * or out. When the leader passes z 2000, every tracked root object is shifted back, so the static
 * all_obj list must hold whatever should move with the world.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManagerScript : MonoBehaviour
{
    public Vector3 LeaderVelocity;
    public float LeaderHorizontal;
    public Transform Leader;
    /// <summary>
    /// One child of DirectionCube per follower ball; each follower rolls toward its cube, and
    /// ReorderSideCubes lays them out in a row.
    /// </summary>
    public List<GameObject> SideCubes;
    public GameObject SideCubePrefab;
    public GameObject SnowBallPrefab;
    public GameObject DirectionCube;
    public GameObject ExplosionFX;
    public List<GameObject> Snowballs;
    public List<GameObject> LevelChunks;
    /// <summary>
    /// The chunk the leader is on; a new chunk is spawned once the leader is 200 units past its z.
    /// </summary>
    public GameObject currentChunk;
    [HideInInspector]
    public GameObject previousChunk;
    public List<GameObject> MountainsPrefabs;
    public GameObject MenuUI;
    public Image FlashPanel;
    public Text debug;

    /// <summary>
    /// Static and shared: Awake fills it with the scene's objects, and spawns and destroys here and
    /// in the prop scripts add or remove entries, so the world shift in Update moves them.
    /// </summary>
    public static List<GameObject> all_obj = new List<GameObject>();

    public static float max_size = 0;

    private float last_speed = 0;

    private float LastDistance = 0.0f;

    /// <summary>
    /// TotalDistance at the previous Update, used to get the per-frame distance sent to
    /// EventManager.
    /// </summary>
    private float LastFrameTD = 0.0f;

    /// <summary>
    /// TotalDistance is LastDistance plus the straight-line distance from StartPos to the leader.
    /// Until the first world shift StartPos is the zero vector, so distance counts from the world
    /// origin.
    /// </summary>
    public float TotalDistance = 0.0f;

    private Vector3 StartPos;

    private int screenshot_index = 1;

    /// <summary>
    /// Lays side cubes along the local x axis: the first Count/2 + 1 go left and the rest go right,
    /// 1.5 apart scaled by 20 over the count, and any offset beyond 10 is multiplied by 0.4. With 4
    /// cubes the divisor is 0.2, so the left offsets are -7.5, -15 (becomes -6) and -22.5 (becomes
    /// -9), and the one right cube sits at 7.5.
    /// </summary>
    public void ReorderSideCubes()
    {
        int countRight = 1;

        for (int i = 1; i <= SideCubes.Count; i++)
        {
            if (i - 1 <= (SideCubes.Count - SideCubes.Count % 2) / 2)
            {
                // Left side
                float newx = -(i * 1.5f) / (SideCubes.Count / 20.0f);
                if (newx < -10.0f)
                {
                    newx *= 0.4f;
                }
                SideCubes[i - 1].transform.localPosition = new Vector3(newx, 0, 0);
            }
            else
            {
                //Right side
                float newx = ((countRight) * 1.5f) / (SideCubes.Count / 20.0f);
                if (newx > 10.0f)
                {
                    newx *= 0.4f;
                }
                SideCubes[i - 1].transform.localPosition = new Vector3(newx, 0, 0);
                countRight++;
            }

        }
    }

    /// <summary>
    /// A follower also gets a new side cube under DirectionCube, set to the local origin before the
    /// row is re-laid out. A leader steers by DirectionCube itself and becomes Leader. Either way
    /// the ball joins Snowballs and all_obj.
    /// </summary>
    public void AddSnowBall(Vector3 pos, float scale, bool start_lead)
    {
        if (start_lead == false)
        {
            GameObject newSideCube = Object.Instantiate(SideCubePrefab, DirectionCube.transform, true);
            newSideCube.transform.localPosition = Vector3.zero;
            SideCubes.Add(newSideCube);
            all_obj.Add(newSideCube);

            ReorderSideCubes();
            GameObject newSnowBall = Object.Instantiate(SnowBallPrefab, pos, Quaternion.identity);
            newSnowBall.GetComponent<SnowballScript>().direction_cube = newSideCube.transform;
            newSnowBall.GetComponent<SnowballScript>().isLeader = false;
            newSnowBall.transform.localScale = new Vector3(scale, scale, scale);

            Snowballs.Add(newSnowBall);
            all_obj.Add(newSnowBall);
        }
        else
        {
            GameObject newSnowBall = Object.Instantiate(SnowBallPrefab, pos, Quaternion.identity);
            newSnowBall.GetComponent<SnowballScript>().direction_cube = DirectionCube.transform;
            newSnowBall.GetComponent<SnowballScript>().isLeader = true;
            Leader = newSnowBall.transform;
            newSnowBall.transform.localScale = new Vector3(scale, scale, scale);

            Snowballs.Add(newSnowBall);
            all_obj.Add(newSnowBall);
        }
    }

    private void Awake()
    {
        // Registers every active GameObject present at load, so objects placed in the scene move
        // with the world shift.
        all_obj.AddRange(FindObjectsOfType<GameObject>());
    }

    // Start is called before the first frame update
    void Start()
    {
        // Unity ignores targetFrameRate while vSync is on, so vSync is turned off first.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 30;
        Snowballs.AddRange( GameObject.FindGameObjectsWithTag("Snowball"));
        EventManager.Instance.CallOnGameLaunch();
        EventManager.Instance.CallOnGameStart();
    }

    // Update is called once per frame
    void Update()
    {
        // Leader destroyed ?
        if (Leader != null)
        {
            // World shift: every tracked root object moves 2000 back in z and 200 up in y.
            // Children follow their parents, so only roots are moved, and objects tagged Skidmarks
            // or MiniBiome stay put.
            if (Leader.transform.position.z > 2000.0f)
            {
                Debug.Log("TELEPORTATION !!!");
                foreach (GameObject go in all_obj)
                {
                    if (go != null && go.transform.parent == null)
                    {
                        if (go.tag != "Skidmarks" && go.tag != "MiniBiome")
                        {
                            if (go.tag == "SnowTrailFX")
                            {
                                // Trail emission is per distance travelled, so it is zeroed across
                                // the jump; ReEnableFX sets it again after 0.1 s.
                                var emi_module = go.GetComponent<ParticleSystem>().emission;
                                emi_module.rateOverDistance = 0;
                                var emi_module2 = go.transform.GetChild(0).gameObject.GetComponent<ParticleSystem>().emission;
                                emi_module2.rateOverDistance = 0;

                                StartCoroutine(ReEnableFX(emi_module, emi_module2));
                            }
                            if (go.tag == "Snowball")
                            {
                                go.GetComponent<SnowballScript>().CanSkid = false;
                                StartCoroutine(ReEnableSkid(go));
                            }
                            go.transform.position = new Vector3(go.transform.position.x,
                                                                go.transform.position.y+(200),
                                                                go.transform.position.z - 2000.0f);
                        }
                    }
                }

                foreach (GameObject cam in GetComponent<BiomeManager>().BiomeCameras)
                {
                    cam.GetComponent<BiomeCamera>().StartPos = cam.transform.position - Camera.main.transform.position;
                }
                
                // Distance continues from its pre-shift total. With TotalDistance at 2010,
                // LastDistance becomes 2010 and StartPos the shifted leader position, so the next
                // frame adds only new movement.
                LastDistance = TotalDistance;
                StartPos = Leader.transform.position;
            }
        }


        // Ground Level Generation
        if (Leader != null)
        {
            if (Leader.transform.position.z > (currentChunk.transform.position.z+200.0f))
            {
                SpawnChunk();
            }
        }

        //Distance Calcul

        if (Leader != null)
        {
            TotalDistance = LastDistance + Vector3.Distance(StartPos, Leader.transform.position);

            // A click fades every Image and Text child of the menu to transparent over one second,
            // ignoring time scale. On that frame GetMouseButton is also true, so the fade-in below
            // is skipped.
            if (Input.GetMouseButtonDown(0))
            {
                foreach (Transform menuElement in MenuUI.transform)
                {
                    if (menuElement.GetComponent<Image>())
                    {
                        menuElement.GetComponent<Image>().CrossFadeAlpha(0.0f, 1f, true);
                    }
                    if (menuElement.GetComponent<Text>())
                    {
                        menuElement.GetComponent<Text>().CrossFadeAlpha(0.0f, 1f, true);
                    }
                }
            }

            // With the button up and the leader slower than 40, the menu fades back in; the fade
            // is called on every such frame.
            if (!Input.GetMouseButton(0) && Leader.GetComponent<SnowballScript>().real_speed < 40.0f)
            {
                foreach (Transform menuElement in MenuUI.transform)
                {
                    if (menuElement.GetComponent<Image>())
                    {
                        menuElement.GetComponent<Image>().CrossFadeAlpha(1.0f, 1f, true);
                    }
                    if (menuElement.GetComponent<Text>())
                    {
                        menuElement.GetComponent<Text>().CrossFadeAlpha(1.0f, 1f, true);
                    }
                }
            }

        }

        // With no leader TotalDistance is unchanged, so 0 is sent.
        float distanceThisFrame = TotalDistance - LastFrameTD;
        EventManager.Instance.CallOnMovement(distanceThisFrame);
        LastFrameTD = TotalDistance;
        // Screenshotter
        if ((Input.touchCount > 1 && Input.touches[1].phase == TouchPhase.Began) || Input.GetKeyDown(KeyCode.X))
        {
            StartCoroutine(CaptureScreenshot());
        }
    }

    /// <summary>
    /// Saves ATA_Capture&lt;n&gt;.png in persistentDataPath, then at end of frame flashes
    /// FlashPanel white and fades it out over one second. The index starts at 1 on each run.
    /// </summary>
    private IEnumerator CaptureScreenshot()
    {
        ScreenCapture.CaptureScreenshot(Application.persistentDataPath + "/ATA_Capture" + screenshot_index.ToString() + ".png");
        yield return new WaitForEndOfFrame();
        FlashPanel.color = Color.white;
        FlashPanel.canvasRenderer.SetAlpha(1.0f);
        FlashPanel.CrossFadeAlpha(0f, 1f, true);
        screenshot_index++;
        yield return true;
    }

    /// <summary>
    /// EmissionModule forwards to its particle system, so setting rates on these struct copies
    /// changes the systems. The rates become the fixed values 2 and 0.15.
    /// </summary>
    private IEnumerator ReEnableFX(ParticleSystem.EmissionModule emi_module1, ParticleSystem.EmissionModule emi_module2)
    {
        yield return new WaitForSeconds(0.1f);
        emi_module1.rateOverDistance = 2;
        emi_module2.rateOverDistance = 0.15f;
    }

    private IEnumerator ReEnableSkid(GameObject snowball)
    {
        yield return new WaitForSeconds(0.1f);
        // The ball may be destroyed during the wait; Unity's null check covers that.
        if (snowball != null)
        {
            snowball.GetComponent<SnowballScript>().CanSkid = true;
        }
    }

    private void FixedUpdate()
    {
        // In FixedUpdate deltaTime is the fixed step. At 0.02 s the factor is 2, which
        // Vector3.Lerp clamps to 1, so the cube lands on the centre. Snowballs must not be empty.
        GetComponent<CameraScript>().follow_cube.transform.position = Vector3.Lerp(GetComponent<CameraScript>().follow_cube.transform.position, FindCentroid(Snowballs), Time.deltaTime * 100);
    }

    /// <summary>
    /// Swaps roles: the old leader takes newLeader's side cube and becomes a follower, while
    /// newLeader steers by DirectionCube and becomes Leader and the camera's player. If several
    /// balls are flagged as leader, all are pointed at DirectionCube and only the last one found is
    /// swapped.
    /// </summary>
    public void NewLeader(GameObject newLeader)
    {
        Debug.Log("new Leader !");
        GameObject oldLeader = null;

        foreach (GameObject go in Snowballs)
        {
            if (go.GetComponent<SnowballScript>().isLeader == true)
            {
                oldLeader = go;
                oldLeader.GetComponent<SnowballScript>().direction_cube = DirectionCube.transform;
            }
        }

        // A ball already taken out of the group this frame (split or lost) still runs until it is
        // destroyed, and does not take the lead.
        if (oldLeader != null && Snowballs.Contains(newLeader))
        {
            oldLeader.GetComponent<SnowballScript>().direction_cube = newLeader.GetComponent<SnowballScript>().direction_cube;
            oldLeader.GetComponent<SnowballScript>().isLeader = false;
            newLeader.GetComponent<SnowballScript>().direction_cube = DirectionCube.transform;
            newLeader.GetComponent<SnowballScript>().isLeader = true;
            Leader = newLeader.transform;
            Camera.main.GetComponent<CameraScript>().player = newLeader.transform;
        }
    }

    /// <summary>
    /// If spawn is set and the scale is over 1, the ball first splits into two half-scale balls one
    /// unit to either side, and a split leader passes the lead to the left half. A ball of scale 2
    /// gives two of scale 1, which cannot split again. An emptied group gets a new leader of scale
    /// 1.5, 10 above the camera and 10 ahead of DirectionCube.
    /// </summary>
    public void DestroySnowball(GameObject snowball, bool spawn)
    {
        if (Snowballs.Count > 0)
        {
            if (snowball.transform.localScale.x > 1.0f && spawn == true)
            {
                if (snowball.GetComponent<SnowballScript>().isLeader == true)
                {
                    AddSnowBall(new Vector3(snowball.transform.position.x - 1.0f,snowball.transform.position.y , snowball.transform.position.z), snowball.transform.localScale.x / 2.0f, true);
                    AddSnowBall(new Vector3(snowball.transform.position.x + 1.0f, snowball.transform.position.y, snowball.transform.position.z), snowball.transform.localScale.x / 2.0f, false);
                }
                else
                {
                    AddSnowBall(new Vector3(snowball.transform.position.x - 1.0f, snowball.transform.position.y, snowball.transform.position.z), snowball.transform.localScale.x / 2.0f, false);
                    AddSnowBall(new Vector3(snowball.transform.position.x + 1.0f, snowball.transform.position.y, snowball.transform.position.z), snowball.transform.localScale.x / 2.0f, false);
                    // The two halves got fresh side cubes from AddSnowBall, so the old one is
                    // removed.
                    SideCubes.Remove(snowball.GetComponent<SnowballScript>().direction_cube.gameObject);
                    all_obj.Remove(snowball.GetComponent<SnowballScript>().direction_cube.gameObject);
                    Destroy(snowball.GetComponent<SnowballScript>().direction_cube.gameObject);
                }
            }
            else
            {
                spawn = false;
            }

            // Removal happens after any split, so splitting the last ball leaves two balls and
            // spawns no replacement.
            Snowballs.Remove(snowball);
            if (Snowballs.Count == 0)
            {
                AddSnowBall(new Vector3(DirectionCube.transform.position.x, Camera.main.transform.position.y + 10.0f, DirectionCube.transform.position.z + 10.0f), 1.5f, true);
            }
            else
            {
                if (snowball.GetComponent<SnowballScript>().isLeader == false && spawn == false)
                {
                    SideCubes.Remove(snowball.GetComponent<SnowballScript>().direction_cube.gameObject);
                    all_obj.Remove(snowball.GetComponent<SnowballScript>().direction_cube.gameObject);
                    Destroy(snowball.GetComponent<SnowballScript>().direction_cube.gameObject);
                    Debug.Log("I was a nobody");
                }
                if (snowball.GetComponent<SnowballScript>().isLeader == true && spawn == false)
                {
                    // A lost leader hands the lead to the first remaining ball, whose side cube is
                    // destroyed because it now steers by DirectionCube.
                    snowball.GetComponent<SnowballScript>().isLeader = false;

                    SideCubes.Remove(Snowballs[0].GetComponent<SnowballScript>().direction_cube.gameObject);
                    all_obj.Remove(Snowballs[0].GetComponent<SnowballScript>().direction_cube.gameObject);
                    Destroy(Snowballs[0].GetComponent<SnowballScript>().direction_cube.gameObject);
                    Snowballs[0].GetComponent<SnowballScript>().isLeader = true;

                    Snowballs[0].GetComponent<SnowballScript>().direction_cube = DirectionCube.transform;
                    Leader = Snowballs[0].transform;                    

                    Debug.Log("I was leader");
                }
            }

            GameObject fx = Instantiate(ExplosionFX, snowball.transform.position, Quaternion.identity);
            fx.transform.localScale = snowball.transform.localScale * 0.6f;
            all_obj.Add(fx);
            
            all_obj.Remove(snowball);
            Destroy(snowball);
        }
    }

    /// <summary>
    /// Returns the centre of the axis-aligned box around the targets, not their average: x
    /// positions 0, 2 and 10 give 5 rather than 4. targets[0] is read first, so the list needs at
    /// least one object.
    /// </summary>
    Vector3 FindCentroid(List<GameObject> targets)
    {
        Vector3 centroid;
        Vector3 min = targets[0].transform.position;
        Vector3 max = targets[0].transform.position;

        for (var i = 1; i < targets.Count; i++)
        {
            Vector3 tPos = targets[i].transform.position;
            if (tPos.x < min.x)
            {
                min.x = tPos.x;
            }
            if (tPos.x > max.x)
            {
                max.x = tPos.x;
            }
            if (tPos.y < min.y)
            {
                min.y = tPos.y;
            }
            if (tPos.y > max.y)
            {
                max.y = tPos.y;
            }
            if (tPos.z < min.z)
            {
                min.z = tPos.z;
            }
            if (tPos.z > max.z)
            {
                max.z = tPos.z;
            }
        }
      
        centroid = min + 0.5f * (max - min);
        return centroid;
    }

    /// <summary>
    /// Keeps two chunks: the older one is destroyed, the current one becomes previousChunk, and a
    /// random chunk goes 1200 ahead and 100 lower with the current biome's ground material.
    /// </summary>
    void SpawnChunk()
    {

        if (previousChunk != null)
        {
            all_obj.Remove(previousChunk);
            Destroy(previousChunk);
        }

        previousChunk = currentChunk;
        // Spawn new chunk
        currentChunk = Instantiate(LevelChunks[Random.Range(0, LevelChunks.Count)], new Vector3(previousChunk.transform.position.x,
                                                                                                            previousChunk.transform.position.y - 100.0f,
                                                                                                            previousChunk.transform.position.z + 1200.0f), Quaternion.identity);
        currentChunk.GetComponent<Renderer>().material = Camera.main.GetComponent<BiomeManager>().Ground_materials[Camera.main.GetComponent<BiomeManager>().currentBiome];
        all_obj.Add(currentChunk);

    }
}
