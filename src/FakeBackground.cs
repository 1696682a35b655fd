/*
 * Colors a background object and the FakeSky renderer from the presets of one biome's
 * DaytimeManager, while taking the phase and blend progress from the manager of whichever biome is
 * current. As a result every background follows the active day cycle. Each frame it copies the
 * real moon/sun rotation onto FakeMoonAndSun and picks the preset pair for the current phase. It
 * then sets FakeSky's colors and fade height and mixes the phase's start and end background colors
 * by how far this object lies between start_bg and target along z.
 */
using UnityEngine;
using UI = UnityEngine.UI;

public class FakeBackground : MonoBehaviour {
	public GameObject FakeSky;
	public GameObject FakeMoonAndSun;
	public GameObject RealMoonAndSun;

	public int BiomeIndex;
	
	public Transform target;
	public Transform start_bg;
	public float intensity;
	private Color StartColor;
	private Color EndColor;
	private DaytimeManager DM;
	private DaytimeManager currentDM;

	// Use this for initialization
	void Start () {
		// The biome whose presets this background uses is fixed once here from BiomeIndex.
		DM = Camera.main.GetComponent<BiomeManager>().DaytimeManagers[BiomeIndex];
	}
	
	// Update is called once per frame
	void Update () {
		// Looked up every frame, so a biome switch takes effect immediately.
		currentDM = Camera.main.GetComponent<BiomeManager>().DaytimeManagers[Camera.main.GetComponent<BiomeManager>().currentBiome];

		FakeMoonAndSun.transform.rotation = RealMoonAndSun.transform.rotation;
		if (currentDM.current_time == 1){
			// Uses the same pairing as DaytimeManager, where phase 1 blends Night to Dawn and so
			// on. For any other phase value, StartColor and EndColor keep their previous values.
			EndColor = Color.Lerp(DM.Night_BgColor, DM.Dawn_BgColor, currentDM.transition);
			StartColor = Color.Lerp(DM.Night_BgStartColor, DM.Dawn_BgStartColor, currentDM.transition);
			FakeSky.GetComponent<Renderer>().material.SetColor("_ColorBot", Color.Lerp(DM.Night_SkyColorBot, DM.Dawn_SkyColorBot, currentDM.transition));
			FakeSky.GetComponent<Renderer>().material.SetColor("_ColorTop", Color.Lerp( DM.Night_SkyColorTop, DM.Dawn_SkyColorTop, currentDM.transition));
			FakeSky.GetComponent<Renderer>().material.SetFloat("_Fadeheight", Mathf.Lerp(DM.Night_SkyFadeHeight, DM.Dawn_SkyFadeHeight, currentDM.transition));
		}
		if (currentDM.current_time == 2){
			EndColor = Color.Lerp(DM.Dawn_BgColor, DM.Day_BgColor, currentDM.transition);
			StartColor = Color.Lerp(DM.Dawn_BgStartColor, DM.Day_BgStartColor, currentDM.transition);
			FakeSky.GetComponent<Renderer>().material.SetColor("_ColorBot", Color.Lerp(DM.Dawn_SkyColorBot, DM.Day_SkyColorBot, currentDM.transition));
			FakeSky.GetComponent<Renderer>().material.SetColor("_ColorTop", Color.Lerp( DM.Dawn_SkyColorTop, DM.Day_SkyColorTop, currentDM.transition));
			FakeSky.GetComponent<Renderer>().material.SetFloat("_Fadeheight", Mathf.Lerp(DM.Dawn_SkyFadeHeight, DM.Day_SkyFadeHeight, currentDM.transition));
		}
		if (currentDM.current_time == 3){
			EndColor = Color.Lerp(DM.Day_BgColor, DM.Dusk_BgColor, currentDM.transition);
			StartColor = Color.Lerp(DM.Day_BgStartColor, DM.Dusk_BgStartColor, currentDM.transition);
			FakeSky.GetComponent<Renderer>().material.SetColor("_ColorBot", Color.Lerp(DM.Day_SkyColorBot, DM.Dusk_SkyColorBot, currentDM.transition));
			FakeSky.GetComponent<Renderer>().material.SetColor("_ColorTop", Color.Lerp( DM.Day_SkyColorTop, DM.Dusk_SkyColorTop, currentDM.transition));
			FakeSky.GetComponent<Renderer>().material.SetFloat("_Fadeheight", Mathf.Lerp(DM.Day_SkyFadeHeight, DM.Dusk_SkyFadeHeight, currentDM.transition));
		}
		if (currentDM.current_time == 4){
			EndColor = Color.Lerp(DM.Dusk_BgColor, DM.Night_BgColor, currentDM.transition);
			StartColor = Color.Lerp(DM.Dusk_BgStartColor, DM.Night_BgStartColor, currentDM.transition);
			FakeSky.GetComponent<Renderer>().material.SetColor("_ColorBot", Color.Lerp(DM.Dusk_SkyColorBot, DM.Night_SkyColorBot, currentDM.transition));
			FakeSky.GetComponent<Renderer>().material.SetColor("_ColorTop", Color.Lerp( DM.Dusk_SkyColorTop, DM.Night_SkyColorTop, currentDM.transition));
			FakeSky.GetComponent<Renderer>().material.SetFloat("_Fadeheight", Mathf.Lerp(DM.Dusk_SkyFadeHeight, DM.Night_SkyFadeHeight, currentDM.transition));
		}
		// Fraction of the z distance from start_bg to target: with start at 0, target at 100 and
		// this object at 25, it gives 0.25.
		intensity = (transform.position.z - start_bg.position.z)/(target.position.z - start_bg.position.z);
		// Color32.Lerp clamps the factor, so positions beyond either end take that end's color.
		GetComponent<Renderer>().material.color = Color32.Lerp(StartColor, EndColor, intensity); //background color lerping

	}
}
