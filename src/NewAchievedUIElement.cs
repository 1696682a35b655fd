/*
 * Caches its own Image and child Text in Awake, for code that fills this row.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewAchievedUIElement : MonoBehaviour
{
	private void Awake()
	{
		this.Image = GetComponent<Image>();
		this.Text = GetComponentInChildren<Text>();
	}

	[HideInInspector]
	public Image Image;

	[HideInInspector]
	public Text Text;
}
