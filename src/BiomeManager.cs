/*
 * Keeps parallel per-biome lists, all indexed by currentBiome, and switches between biomes. Start
 * enables only the current biome's day-time manager and prop generator. The space key cycles to
 * the next biome and wraps around. ChangeBiome plays the flash and portal effects, resets the
 * target biome's camera, and carries the day-time state over. It then clears the old prop pool,
 * retextures both ground chunks, and moves currentBiome last, because the earlier steps read the
 * old index. Each frame the snowball material eases toward the current biome's colour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BiomeManager : MonoBehaviour
{
    public List<DaytimeManager> DaytimeManagers;
    public List<GameObject> PropsGenerators;
    public List<GameObject> BiomeCameras;
    public List<ListWrapper> BG_materials;
    public List<Material> Ground_materials;
    public List<Color> Snowball_colors;
    public Material Snowball_mat;
    public int currentBiome;

    public Color startColor;
    public Color FlashColor;

    public Image FlashPanel;
    public ParticleSystem PortalEffect;

    // Start is called before the first frame update
    void Start()
    {
        // Every list must hold one entry per biome in the same order, since one index selects from
        // all of them.
        foreach (MonoBehaviour item in DaytimeManagers)
        {
            item.enabled = false;
        }
        foreach (GameObject item in PropsGenerators)
        {
            item.SetActive(false);
        }

        DaytimeManagers[currentBiome].enabled = true;
        PropsGenerators[currentBiome].SetActive(true);

        startColor = Snowball_colors[currentBiome];
        Snowball_mat.color = Snowball_colors[currentBiome];
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown("space"))
        {
            // Wraps around: with 3 biomes, pressing space at index 2 goes to 0.
            if (currentBiome < DaytimeManagers.Count - 1)
            {
                ChangeBiome(currentBiome + 1);
            }
            else
            {
                ChangeBiome(0);
            }
        }


        // At 60 fps the factor is about 0.008, so each frame closes under 1% of the gap and the
        // colour change takes several seconds.
        Snowball_mat.color = Color.Lerp(Snowball_mat.color, Snowball_colors[currentBiome], Time.deltaTime * 0.5f);
    }

    public void PrePortalEffects(ParticleSystem PrePortalEffect)
    {
        PrePortalEffect.Play();
    }

    public IEnumerator PortalEffects()
    {
        FlashPanel.color = FlashColor;
        // The third argument makes the fades ignore time scale. The panel jumps to full alpha,
        // holds for 0.2 s of scaled time, then fades out over 1 s.
        FlashPanel.CrossFadeAlpha(1,0.01f,true);
        yield return new WaitForSeconds(0.2f);
        FlashPanel.CrossFadeAlpha(0, 1, true);
        PortalEffect.Play();
                
    }

    public void ChangeBiome(int BiomeIndex)
    {
        Debug.Log("New Biome");

        StartCoroutine(PortalEffects());

        //reset camera position
        Camera.main.GetComponent<BiomeManager>().BiomeCameras[BiomeIndex].GetComponent<BiomeCamera>().move = false;
        // Clears move and returns the incoming biome's camera to the ResetPos it recorded in
        // Start.
        Camera.main.GetComponent<BiomeManager>().BiomeCameras[BiomeIndex].GetComponent<BiomeCamera>().transform.position = Camera.main.GetComponent<BiomeManager>().BiomeCameras[BiomeIndex].GetComponent<BiomeCamera>().ResetPos;
        Debug.Log("reset");
        


        //activate new biome
        DaytimeManagers[BiomeIndex].enabled = true;
        // Copies the clock, transition, period, shadow and mountain colours from the outgoing
        // manager, so lighting continues without a jump. This must happen while currentBiome still
        // holds the old index.
        DaytimeManagers[BiomeIndex].current_time = DaytimeManagers[currentBiome].current_time;
        DaytimeManagers[BiomeIndex].transition = DaytimeManagers[currentBiome].transition;
        DaytimeManagers[BiomeIndex].transition_stamp = DaytimeManagers[currentBiome].transition_stamp;
        DaytimeManagers[BiomeIndex].period = DaytimeManagers[currentBiome].period;
        DaytimeManagers[BiomeIndex].shadow_period = DaytimeManagers[currentBiome].shadow_period;
        DaytimeManagers[BiomeIndex].current_shadow = DaytimeManagers[currentBiome].current_shadow;
        DaytimeManagers[BiomeIndex].MountainsStartColor = DaytimeManagers[currentBiome].MountainsStartColor;
        DaytimeManagers[BiomeIndex].MountainsEndColor = DaytimeManagers[currentBiome].MountainsEndColor;
        // The old manager is disabled only after its values have been read.
        DaytimeManagers[currentBiome].enabled = false;

        PropsGenerators[currentBiome].GetComponent<PropsProceduralGeneration>().ClearPool();
        PropsGenerators[BiomeIndex].SetActive(true);

        // Both the current and the previous ground chunk get the new material, so the visible
        // ground matches.
        Camera.main.GetComponent<GameManagerScript>().currentChunk.GetComponent<Renderer>().material = Ground_materials[BiomeIndex];
        Camera.main.GetComponent<GameManagerScript>().previousChunk.GetComponent<Renderer>().material = Ground_materials[BiomeIndex];

        BiomeCameras[BiomeIndex].GetComponent<FakePropGenerator>().reportOnReal();
        // startColor keeps the outgoing biome's snowball colour, read before the index moves.
        startColor = Snowball_colors[currentBiome];
        currentBiome = BiomeIndex;
        
    }
}
