/*
 * At startup, builds a gallery from image files in Application.persistentDataPath. Each file
 * matching "*.png*" is decoded into a texture, wrapped in a full-size sprite with a centred pivot,
 * and shown on a new tile under the first child.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class GaleryScript : MonoBehaviour
{
	private void Start()
	{
		this.RefreshGalery();
	}

	private void RefreshGalery()
	{
		foreach (FileInfo fileInfo in new DirectoryInfo(Application.persistentDataPath).GetFiles("*.png*"))
		{
			// LoadImage replaces the 2x2 placeholder size with the decoded image's size.
			Texture2D texture2D = new Texture2D(2, 2);
			texture2D.LoadImage(File.ReadAllBytes(fileInfo.FullName));
			Sprite sprite = Sprite.Create(texture2D, new Rect(0f, 0f, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f), 100f);
			GameObject tile = Instantiate(this.img_prefab, transform.GetChild(0));
			tile.GetComponent<Image>().sprite = sprite;
		}
	}

	public GameObject img_prefab;
}
