/*
 * Runs a looping four-phase day cycle and blends lighting, sky, snow, prop, star and menu-title
 * colors between per-phase presets. Update advances the phase counter current_time (1 to 4) from
 * the accumulated period and starts the light sweeps. It also moves transition_stamp toward
 * current_time to derive transition in 0..1. LateUpdate then reads current_time, transition,
 * current_shadow and shadow_period to rotate the directional light, set its shadow strength and
 * lerp every preset, so Update must run first each frame. Phase n blends from the presets of phase
 * n-1, and phase 1 starts from the Night set.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using UI = UnityEngine.UI;

public class DaytimeManager : MonoBehaviour {
	/// <summary>
	/// Must carry a Light component, whose color, shadow strength and rotation are rewritten here.
	/// </summary>
	public GameObject Directionnal;
	/// <summary>
	/// Written every frame by LateUpdate from the Bg presets, and the end color is also copied into
	/// the scene fog.
	/// </summary>
	public Color MountainsEndColor;
	public Color MountainsStartColor;
	public Material Snowday_mat;
	public Material Snowball_mat;
	public Material SnowSmoke_mat;
	public Material Sky_mat;
	public Material NightStar_mat;
	public Color NightStar_Color;
	/// <summary>
	/// Every material in this list receives the same _Shadow value each frame.
	/// </summary>
	public List<Material> Prop_mats;
	public GameObject MoonSun_obj;

	/// <summary>
	/// Each Dawn/Day/Dusk/Night group of presets is the target of phases 1 to 4 in that order and
	/// the starting value of the following phase.
	/// </summary>
	public Color Dawn_Color_light;
	public Color Day_Color_light;
	public Color Dusk_Color_light;
	public Color Night_Color_light;
	public Color Dawn_BgColor;
	public Color Day_BgColor;
	public Color Dusk_BgColor;
	public Color Night_BgColor;
	public Color Dawn_BgStartColor;
	public Color Day_BgStartColor;
	public Color Dusk_BgStartColor;
	public Color Night_BgStartColor;
	public Color Dawn_FresnelSnowday;
	public Color Day_FresnelSnowday;
	public Color Dusk_FresnelSnowday;
	public Color Night_FresnelSnowday;
	public Color Dawn_SnowSmoke;
	public Color Day_SnowSmoke;
	public Color Dusk_SnowSmoke;
	public Color Night_SnowSmoke;
	public float Dawn_ShadowSnowball;
	public float Day_ShadowSnowball;
	public float Dusk_ShadowSnowball;
	public float Night_ShadowSnowball;
	public Color Dawn_SkyColorBot;
	public Color Day_SkyColorBot;
	public Color Dusk_SkyColorBot;
	public Color Night_SkyColorBot;
	public Color Dawn_SkyColorTop;
	public Color Day_SkyColorTop;
	public Color Dusk_SkyColorTop;
	public Color Night_SkyColorTop;
	public float Dawn_SkyFadeHeight;
	public float Day_SkyFadeHeight;
	public float Dusk_SkyFadeHeight;
	public float Night_SkyFadeHeight;
	public float Dawn_PropShadow;
	public float Day_PropShadow;
	public float Dusk_PropShadow;
	public float Night_PropShadow;

	public UI.Image MenuTitle;
	public Color MenuDay;
	public Color MenuNight;


	/// <summary>
	/// Blend factor from the previous phase's presets (0) to the current phase's presets (1), and
	/// FakeBackground also reads it.
	/// </summary>
	[HideInInspector]
	public float transition;
	/// <summary>
	/// Continuous phase position that chases current_time, and it wraps from 4 to 0 so night can
	/// blend into dawn.
	/// </summary>
	[HideInInspector]
	public float transition_stamp;
	/// <summary>
	/// Units elapsed in the current phase, reset to 0 on every phase change.
	/// </summary>
	[HideInInspector]
	public float period;
	/// <summary>
	/// Phase index: 1 blends to Dawn, 2 to Day, 3 to Dusk and 4 to Night.
	/// </summary>
	public int current_time = 1;
	public float transition_speed = 1; //vitesse du changement du temps de la journée
	/// <summary>
	/// Also the rotation rate of MoonSun_obj in degrees per second. LateUpdate sets it to 1 in
	/// phase 1 and 1.5 in phase 4, and phases 2 and 3 keep the last value written.
	/// </summary>
	public float day_night_cycle_speed = 5; //temps du jour

	/// <summary>
	/// Units since the current light sweep began, and unlike period it is not reset on every phase
	/// change.
	/// </summary>
	[HideInInspector]
	public float shadow_period = 14;
	/// <summary>
	/// Selects the light sweep: 1 runs from the first to the middle rotation, and 2 runs from the
	/// middle to the last.
	/// </summary>
	[HideInInspector]
	public float current_shadow = 1;

	// Use this for initialization
	void Start () {
		// Seeding the stamp with the phase makes transition start at 1, so the first phase shows
		// its target presets without blending.
		transition_stamp = current_time;
		Directionnal.transform.GetComponent<Light>().shadowStrength = 0.2f;
	}
	
	// Update is called once per frame
	void Update () {

		//period rotation des étoiles
		MoonSun_obj.transform.RotateAround(MoonSun_obj.transform.position, Vector3.forward, -Time.deltaTime*(day_night_cycle_speed)); //rotation of the moon/sun coming from origin

		//reinitialise les ombres pour le lever de soleil et reapparition
		if (period>24 && current_time==2 && current_shadow == 1){
			// By period 24 of phase 2, shadow_period has already passed 35 (at least 14 from phase
			// 1 plus 24), so the first sweep has finished and the second starts from 0.
			current_shadow = 2;
			shadow_period = 0;
		}
		// The second night sweep starts halfway through the 110-unit phase, which gives each sweep
		// 55 units to match the divisor 55 in LateUpdate.
		if (period>55 && current_time==4 && current_shadow == 1){
			current_shadow = 2;
			shadow_period = 0;
		}

		//gestion des changement de periodes
		if ((period>42 && current_time==2) || (period > 14 && current_time==3) || (period > 110 && current_time == 4) || (period > 14 && current_time == 1)){
			// Phase 1 lasts 14 units, phase 2 lasts 42, phase 3 lasts 14 and phase 4 lasts 110.
			// Any surplus past the limit is dropped when period resets.
			if (current_time<4){
				if (current_time == 3){
					// Entering phase 4 restarts the first light sweep.
					current_shadow = 1;
					shadow_period = 0;
				}
				current_time += 1;
			}
			else {
				// Wrapping from night to phase 1 restarts the first sweep, which then runs across
				// phase 1 into phase 2.
				current_time = 1;
				current_shadow = 1;
				shadow_period = 0;
			}
			period = 0;
		}

		// Both counters grow by the same amount that MoonSun_obj turns in degrees, so one cycle of
		// 14+42+14+110 units turns it about 180 degrees.
		period += Time.deltaTime*(day_night_cycle_speed);
		shadow_period += Time.deltaTime*(day_night_cycle_speed);

		//gestion des transitions des couleurs
		if (current_time == 4 && transition_stamp == 0){
			// After the stamp wraps to 0 in phase 4, transition is pinned at 1. Otherwise it would
			// become 0-3 and the stamp would chase 4 again.
			transition = 1;
		}
		else{
			// Dividing t by the remaining distance turns the lerp into a constant step of
			// transition_speed*deltaTime. Lerp clamps t to 1, so the stamp lands exactly on
			// current_time. Example: with speed 1 and deltaTime 0.02, a stamp moving from 1 toward
			// 2 becomes 1.02, then 1.04.
			transition_stamp = Mathf.Lerp(transition_stamp, current_time, Time.deltaTime*transition_speed*(1/Mathf.Abs(current_time-transition_stamp)));
			// Subtracting current_time-1 maps the stamp onto 0..1 within the phase, so a stamp of
			// 2.3 in phase 3 gives 0.3.
			transition = transition_stamp - (current_time-1);
		}
		if (transition_stamp == 4){
			// The clamped lerp lands exactly on 4, and wrapping it to 0 lets the stamp climb from
			// 0 to 1 when phase 1 begins.
			transition_stamp = 0;
		}
	}

	void LateUpdate()
	{

		//gestion des ombres lors des changement de periodes
		if (current_shadow == 1 && current_time == 4){
			// Sweeps take 55 units in phase 4 and 35 in the other phases. Quaternion.Lerp clamps
			// the factor, so the light holds the end rotation once shadow_period passes the
			// divisor.
			Directionnal.transform.rotation = Quaternion.Lerp(Quaternion.Euler(new Vector3(175, 320, 0)), Quaternion.Euler(new Vector3(80, 180,175)), shadow_period/ 55);
		}
		else if (current_shadow == 1){
			Directionnal.transform.rotation = Quaternion.Lerp(Quaternion.Euler(new Vector3(175, 320, 0)), Quaternion.Euler(new Vector3(80, 180,175)), shadow_period/ 35);
		}
		if (current_shadow == 2 && current_time == 4){
			Directionnal.transform.rotation = Quaternion.Lerp(Quaternion.Euler(new Vector3(80, 180,175)), Quaternion.Euler(new Vector3(0, 190, 225)), shadow_period/ 55);
		}
		else if (current_shadow == 2){
			Directionnal.transform.rotation = Quaternion.Lerp(Quaternion.Euler(new Vector3(80, 180,175)), Quaternion.Euler(new Vector3(0, 190, 225)), shadow_period/ 35);
		}

		//gestion des options d'ombres pour chaque période
		if (current_time == 3){
			// Dusk fades shadows from 0.2 to 0 over its 14 units.
			Directionnal.transform.GetComponent<Light>().shadowStrength = Mathf.Lerp(0.2f,0,period/14);
		}
		if (current_time == 4 && shadow_period<40 && shadow_period>10 && current_shadow == 1){
			// Fades shadows back in during units 10 to 40 of the first night sweep. Period and
			// shadow_period both reset when phase 4 starts, so here they hold the same value.
			Directionnal.transform.GetComponent<Light>().shadowStrength = Mathf.Lerp(0,0.2f, (period-10)/30);
		}
		if (current_time == 4 && shadow_period>30 && current_shadow == 2){
			// Fades shadows out over the last 25 units of the second night sweep, reaching 0 at
			// shadow_period 55, the end of phase 4.
			Directionnal.transform.GetComponent<Light>().shadowStrength = Mathf.Lerp(0.2f,0, (shadow_period-30)/25);
		}
		if (current_time == 1 && shadow_period<15){
			// Phase 1 fades shadows in over its first 15 units. Phase 2 sets no strength, so the
			// value left from phase 1 carries over.
			Directionnal.transform.GetComponent<Light>().shadowStrength = Mathf.Lerp(0,0.2f, shadow_period/15);
		}

		//lerp des differentes options
		if (current_time == 1){

			day_night_cycle_speed = 1;

			//lerp des couleurs
			Directionnal.GetComponent<Light>().color = Color.Lerp(Night_Color_light, Dawn_Color_light, transition);

			MountainsEndColor = Color.Lerp(Night_BgColor, Dawn_BgColor, transition);
			MountainsStartColor = Color.Lerp(Night_BgStartColor, Dawn_BgStartColor, transition);

			Snowday_mat.SetColor("_Fresnelcolor", Color.Lerp(Night_FresnelSnowday, Dawn_FresnelSnowday, transition));
			Snowball_mat.SetFloat("_Shadow", Mathf.Lerp(Night_ShadowSnowball, Dawn_ShadowSnowball, transition));
			SnowSmoke_mat.SetColor("_TintColor", Color.Lerp(Night_SnowSmoke, Dawn_SnowSmoke, transition));
			Sky_mat.SetColor("_ColorBot", Color.Lerp(Night_SkyColorBot, Dawn_SkyColorBot, transition));
			Sky_mat.SetColor("_ColorTop", Color.Lerp(Night_SkyColorTop, Dawn_SkyColorTop, transition));
			Sky_mat.SetFloat("_Fadeheight", Mathf.Lerp(Night_SkyFadeHeight, Dawn_SkyFadeHeight, transition));
			foreach(Material m in Prop_mats){
				m.SetFloat("_Shadow", Mathf.Lerp(Night_PropShadow, Dawn_PropShadow, transition));
			}
			// Stars fade from their night tint to black during phase 1. Phases 2 and 3 keep them
			// black, and phase 4 fades them back in.
			NightStar_mat.SetColor("_TintColor", Color.Lerp(NightStar_Color, Color.black, transition));

			MenuTitle.color = Color.Lerp(MenuNight, MenuNight, transition);
		}

		if (current_time == 2){

			//lerp des couleurs
			Directionnal.GetComponent<Light>().color = Color.Lerp(Dawn_Color_light, Day_Color_light, transition);

			MountainsEndColor = Color.Lerp(Dawn_BgColor, Day_BgColor, transition);
			MountainsStartColor = Color.Lerp(Dawn_BgStartColor, Day_BgStartColor, transition);

			Snowday_mat.SetColor("_Fresnelcolor", Color.Lerp(Dawn_FresnelSnowday, Day_FresnelSnowday, transition));
			Snowball_mat.SetFloat("_Shadow", Mathf.Lerp(Dawn_ShadowSnowball, Day_ShadowSnowball, transition));
			SnowSmoke_mat.SetColor("_TintColor", Color.Lerp(Dawn_SnowSmoke, Day_SnowSmoke, transition));
			Sky_mat.SetColor("_ColorBot", Color.Lerp(Dawn_SkyColorBot, Day_SkyColorBot, transition));
			Sky_mat.SetColor("_ColorTop", Color.Lerp(Dawn_SkyColorTop, Day_SkyColorTop, transition));
			Sky_mat.SetFloat("_Fadeheight", Mathf.Lerp(Dawn_SkyFadeHeight, Day_SkyFadeHeight, transition));
			foreach(Material m in Prop_mats){
				m.SetFloat("_Shadow", Mathf.Lerp(Dawn_PropShadow, Day_PropShadow, transition));
			}
			NightStar_mat.SetColor("_TintColor", Color.black);

			// The menu title blends from its night color to its day color during phase 2 and back
			// during phase 3.
			MenuTitle.color = Color.Lerp(MenuNight, MenuDay, transition);
		}

		if (current_time == 3){

			//lerp des couleurs
			Directionnal.GetComponent<Light>().color = Color.Lerp(Day_Color_light, Dusk_Color_light, transition);

			MountainsEndColor = Color.Lerp(Day_BgColor, Dusk_BgColor, transition);
			MountainsStartColor = Color.Lerp(Day_BgStartColor, Dusk_BgStartColor, transition);

			Snowday_mat.SetColor("_Fresnelcolor", Color.Lerp(Day_FresnelSnowday, Dusk_FresnelSnowday, transition));
			Snowball_mat.SetFloat("_Shadow", Mathf.Lerp(Day_ShadowSnowball, Dusk_ShadowSnowball, transition));
			SnowSmoke_mat.SetColor("_TintColor", Color.Lerp(Day_SnowSmoke, Dusk_SnowSmoke, transition));
			Sky_mat.SetColor("_ColorBot", Color.Lerp(Day_SkyColorBot, Dusk_SkyColorBot, transition));
			Sky_mat.SetColor("_ColorTop", Color.Lerp(Day_SkyColorTop, Dusk_SkyColorTop, transition));
			Sky_mat.SetFloat("_Fadeheight", Mathf.Lerp(Day_SkyFadeHeight, Dusk_SkyFadeHeight, transition));
			foreach(Material m in Prop_mats){
				m.SetFloat("_Shadow", Mathf.Lerp(Day_PropShadow, Dusk_PropShadow, transition));
			}
			NightStar_mat.SetColor("_TintColor",Color.black);

			MenuTitle.color = Color.Lerp(MenuDay, MenuNight, transition);
		}

		if (current_time == 4){

			// Night runs 1.5 times faster, so its 110 units take about 73 seconds.
			day_night_cycle_speed = 1.5f;

			//lerp des couleurs
			Directionnal.GetComponent<Light>().color = Color.Lerp(Dusk_Color_light, Night_Color_light, transition);

			MountainsEndColor = Color.Lerp(Dusk_BgColor, Night_BgColor, transition);
			MountainsStartColor = Color.Lerp(Dusk_BgStartColor, Night_BgStartColor, transition);

			Snowday_mat.SetColor("_Fresnelcolor", Color.Lerp(Dusk_FresnelSnowday, Night_FresnelSnowday, transition));
			Snowball_mat.SetFloat("_Shadow", Mathf.Lerp(Dusk_ShadowSnowball, Night_ShadowSnowball, transition));
			SnowSmoke_mat.SetColor("_TintColor", Color.Lerp(Dusk_SnowSmoke, Night_SnowSmoke, transition));
			Sky_mat.SetColor("_ColorBot", Color.Lerp(Dusk_SkyColorBot, Night_SkyColorBot, transition));
			Sky_mat.SetColor("_ColorTop", Color.Lerp(Dusk_SkyColorTop, Night_SkyColorTop, transition));
			Sky_mat.SetFloat("_Fadeheight", Mathf.Lerp(Dusk_SkyFadeHeight, Night_SkyFadeHeight, transition));
			NightStar_mat.SetColor("_TintColor", Color.Lerp(Color.black, NightStar_Color, transition));
			foreach(Material m in Prop_mats){
				m.SetFloat("_Shadow", Mathf.Lerp(Dusk_PropShadow, Night_PropShadow, transition));
			}

			MenuTitle.color = Color.Lerp(MenuNight, MenuNight, transition);
		}

		// Fog follows the mountains' far color computed above.
		RenderSettings.fogColor = MountainsEndColor;

	}

}
