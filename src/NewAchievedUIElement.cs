using UnityEngine;
using UnityEngine.UI;

public class NewAchievedUIElement : MonoBehaviour
{
	/// <summary>
	/// Caches the Image on this object and the first Text on it or its children.
	/// </summary>
	private void Awake()
	{
		this.Image = base.GetComponent<Image>();
		this.Text = base.GetComponentInChildren<Text>();
	}

	[HideInInspector]
	public Image Image;

	[HideInInspector]
	public Text Text;
}
