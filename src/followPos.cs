using UnityEngine;
using UI = UnityEngine.UI;

public class followPos : MonoBehaviour {
	public Transform target;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () { //folow another object in shadow camera to get the ground
		// Copies only position; rotation and scale are left unchanged.
		transform.position = new Vector3(target.transform.position.x, target.transform.position.y, target.transform.position.z);
	}
	}
