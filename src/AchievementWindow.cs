/*
 * Drives the achievement UI from EventManager events. Start builds one objective row per
 * achievement that AchievementManager reports, then subscribes three handlers, so the rows exist
 * before any refresh event fills them. A newly unlocked achievement adds a row to the
 * new-achievement panel. An achieved one spawns a world-space banner in front of the camera, which
 * fades in and out through a dissolve material and is then destroyed. The refresh handler rewrites
 * every row from AchievementManager.ActiveAchievements, matching row to achievement by index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AchievementWindow : Window
{
	private void Start()
	{
		for (int i = 0; i < AchievementManager.Instance.NumberOfAchievements; i++)
		{
			this.objectives.Add(Instantiate(this.currentAchievementPrefab, this.currentAchievementPanel.transform));
		}
		EventManager.Instance.OnNewAchievementUnlockedEvent += this.DisplayNewAchievement;
		EventManager.Instance.OnAchievementAchievedEvent += this.DisplayAchievementArchieved;
		EventManager.Instance.OnUpdateAchievementDisplay += this.UpdateCurrentAchievementDisplay;
	}

	private void DisplayNewAchievement(Achievement _newAchievement)
	{
		GameObject element = Instantiate(this.newAchievedAchievementPrefab, this.newAchievedAchievementPanel.transform);
		// The row shows the achievement's objective text, not its name.
		element.GetComponent<NewAchievedUIElement>().Text.text = _newAchievement.GetAchievementObjective();
	}

	private void DisplayAchievementArchieved(Achievement _completedAchievement)
	{
		// The banner sits at the camera's x and y, 700 world units further along z, so it appears
		// straight ahead of the view.
		GameObject banner = Instantiate(this.AchievementPrefab, new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z + 700f), Quaternion.identity);
		// While it lives, the banner is listed in GameManagerScript.all_obj. Dissolve takes it off
		// that list before destroying it.
		GameManagerScript.all_obj.Add(banner);
		// The format uses only {0}, so the banner text is the achievement's name.
		banner.GetComponentInChildren<TextMesh>().text = string.Format("{0}", _completedAchievement.Name, _completedAchievement.GetAchievementObjective());
		StartCoroutine(this.Dissolve(banner));
	}

	private IEnumerator Dissolve(GameObject banner)
	{
		// Each banner gets its own copy of DissolveMat, so overlapping banners never tween one
		// shared material.
		Material mymat = new Material(this.DissolveMat);
		banner.GetComponentInChildren<Renderer>().material = mymat;
		banner.GetComponentInChildren<Renderer>().material.SetFloat("_Dissolvepower", 0f);
		// Timeline: dissolve power goes from 0 to 1 over 2 s and holds until 4 s. It then tweens
		// back to 0 over 2 s, and the banner is removed at 6 s.
		banner.GetComponentInChildren<Renderer>().material.DOFloat(1f, "_Dissolvepower", 2f);
		yield return new WaitForSeconds(4f);
		banner.GetComponentInChildren<Renderer>().material.DOFloat(0f, "_Dissolvepower", 2f);
		yield return new WaitForSeconds(2f);
		GameManagerScript.all_obj.Remove(banner);
		// The banner's material copies go with it.
		Destroy(banner.GetComponentInChildren<Renderer>().material);
		Destroy(mymat);
		Destroy(banner);
	}

	private void UpdateCurrentAchievementDisplay()
	{
		for (int i = 0; i < this.objectives.Count; i++)
		{
			// Row i reads ActiveAchievements[i]. Once the chains run out, fewer achievements are
			// active than there are rows, and the rows left over are shown empty.
			if (i >= AchievementManager.Instance.ActiveAchievements.Count)
			{
				// Empty rows also hide their completion image, so no leftover tick stays from an
				// earlier refresh.
				this.objectives[i].GetComponent<ObjectiveUIElement>().Text.text = "";
				this.objectives[i].transform.GetChild(0).GetComponentInChildren<Image>().enabled = false;
				continue;
			}
			this.objectives[i].GetComponent<ObjectiveUIElement>().Text.text = AchievementManager.Instance.ActiveAchievements[i].GetAchievementObjective() + " - " + AchievementManager.Instance.ActiveAchievements[i].GetProgression() + "%";
			if (AchievementManager.Instance.ActiveAchievements[i].State == AchievementState.Achieved)
			{
				this.objectives[i].transform.GetChild(0).GetComponentInChildren<Image>().enabled = true;
				// The highlight bar's x scale follows the row's text length. For example, 50
				// characters give 0.0162 × 50 + 0.125 = 0.935.
				this.objectives[i].transform.GetChild(0).transform.GetChild(0).GetComponentInChildren<RectTransform>().localScale = new Vector3(0.0162f * this.objectives[i].GetComponent<ObjectiveUIElement>().Text.text.Length + 0.125f, 1f, 1f);
			}
			else
			{
				this.objectives[i].transform.GetChild(0).GetComponentInChildren<Image>().enabled = false;
			}
		}
	}

	[SerializeField]
	private GameObject currentAchievementPanel;

	[SerializeField]
	private GameObject currentAchievementPrefab;

	[SerializeField]
	private GameObject newAchievedAchievementPanel;

	[SerializeField]
	private GameObject newAchievedAchievementPrefab;

	[SerializeField]
	private GameObject AchievementPrefab;

	private List<GameObject> objectives = new List<GameObject>();

	public Material DissolveMat;
}
