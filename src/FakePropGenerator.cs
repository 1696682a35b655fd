using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using UI = UnityEngine.UI;

/// <summary>
/// Scatters up to 15 props over the preview terrain, remembering each hit point's horizontal offset
/// from the generation cube so reportOnReal can replay the layout on the real ground.
/// </summary>
public class FakePropGenerator : MonoBehaviour {
	public List<GameObject> Props;
	public List<float> probability;
	public GameObject GenerationCube;
	public List<GameObject> SpawnedObj = new List<GameObject>();
	public List<Vector3> RaycastsPos = new List<Vector3>();
	private Vector3 StartPos;

	// Use this for initialization
	void Start () {
		StartPos = GenerationCube.transform.position;	
	}

	public void GenerateProp(){ //generate props on fake environnment
		GenerationCube.transform.position = StartPos;
		clearProps();
		SpawnedObj.Clear();
		RaycastsPos.Clear();
		GameObject lastspawn = GenerationCube;
		for (int i = 0; i<15; i++){
			// Each prop lands 40 to 120 units from the previous one, so the props form a wandering
			// chain rather than a cluster around the cube.
			Vector2 pos = new Vector2(lastspawn.transform.position.x, lastspawn.transform.position.z) + UnityEngine.Random.insideUnitCircle*UnityEngine.Random.Range(40, 120);
			if (UnityEngine.Random.value < 0.5){
				pos += UnityEngine.Random.insideUnitCircle*UnityEngine.Random.Range(80, 150);
			}

			RaycastHit hit;
			if (Physics.Raycast(new Vector3(pos.x,GenerationCube.transform.position.y,pos.y), -Vector3.up, out hit, 200.0f) ){
				// Misses leave lastspawn unchanged, so fewer than 15 props may spawn.
				if (hit.transform.tag == "MiniBiome"){ //veryfing if is on terrain
					List <int> index = new List<int>();
					float r = UnityEngine.Random.value;
					int j = 0;
					// Picks uniformly among props whose threshold is at least the roll r. If every
					// threshold is below r, no prop is placed here.
					foreach (var x in probability){
						if (x >= r){
							index.Add(j);
						}
						j+=1;
					}
					if (index.Count == 0){
						continue;
					}
					int i_prop = index[UnityEngine.Random.Range(0, index.Count)];
					GameObject spawned = Instantiate(Props[i_prop], hit.point, Quaternion.identity);
					spawned.GetComponent<PropOptions>().fake_prop = true; //disable verification for spawn in PropHolder
					spawned.GetComponent<PropOptions>().big_props = false; //disable verification for spawn in PropHolder
					spawned.transform.parent = GenerationCube.transform;
					SpawnedObj.Add(spawned);
					// Stored as cube minus hit, so it is the negated offset; the real ray adds it
					// back.
					RaycastsPos.Add(new Vector3(GenerationCube.transform.position.x - hit.point.x, 0, GenerationCube.transform.position.z - hit.point.z));
					
					lastspawn = spawned;
				}
			}

		}
	}

	public void reportOnReal(){ //spawn props of generator propHolder on real environnement 
		// Moves the cube 500 ahead and 50 above the camera so the replay rays start over the real
		// ground.
		GenerationCube.transform.position = new Vector3(0, Camera.main.transform.position.y+50, Camera.main.transform.position.z+500);
		for (var i = 0; i<SpawnedObj.Count; i++){ 
			RaycastHit hit;
			// x is negated as a whole while z adds the stored offset, so the layout is mirrored
			// relative to the preview.
			if (Physics.Raycast(new Vector3(-(GenerationCube.transform.position.x + RaycastsPos[i].x),GenerationCube.transform.position.y,GenerationCube.transform.position.z + RaycastsPos[i].z), -Vector3.up, out hit, 400.0f) ){
				if (hit.transform.tag == "Ground"){
					// Instantiates from the preview instance, so any changes made to it carry
					// over.
					GameObject spawned = Instantiate(SpawnedObj[i], hit.point, Quaternion.identity);
					spawned.GetComponent<PropOptions>().fake_prop = true; //disable verification for spawn in PropHolder
					spawned.GetComponent<PropOptions>().big_props = false; //disable verification for spawn in PropHolder
					spawned.transform.rotation = SpawnedObj[i].transform.rotation;
				}
				else {
					Debug.Log("dont hit ground");
				}
			}

		}
		// Preview props are destroyed once copied, so a second R press copies nothing until
		// GenerateProp runs again.
		clearProps();
	}

	public void clearProps(){ //destroy all props in PropHodler
		for (var i = 0; i<SpawnedObj.Count; i++){ 
			Destroy(SpawnedObj[i]);
		}
		SpawnedObj.Clear();
	}

	void Update () {
		if (Input.GetKeyDown(KeyCode.R)){ //respawn on real position
			reportOnReal();
		}
	}
}
