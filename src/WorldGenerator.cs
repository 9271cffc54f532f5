/*
 * Builds a level at random. Generate spawns patches by Poisson disc sampling, then spawns holes
 * the same way, then removes patches lying too close to any hole, and last raises
 * GenerationCompleteHandler. Both passes shift each sample by half the world size relative to the
 * generator's position. The spawned objects are kept in public lists so other code can reach them.
 */
using System.Collections.Generic;
using UnityEngine;

public delegate void GenerationCompleteCallback();

public class WorldGenerator : MonoBehaviour
{

	public GameObject patchPrefab;
	public GameObject holePrefab;

	/// <summary>
	/// Patches are parented to the generator; holes are not.
	/// </summary>
	[HideInInspector] public List<GameObject> _spawnPatchs = new List<GameObject>();
	[HideInInspector] public List<GameObject> _spawnHoles = new List<GameObject>();
	public bool generateOnStart = false;
	public DifficultySetting currSetting;

	public event GenerationCompleteCallback GenerationCompleteHandler;

	// Use this for initialization
	void Start()
	{
		if(generateOnStart)
			Generate(currSetting);
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void Generate(DifficultySetting setting)
	{
		Debug.Log("Generating World");
		SpawnPatches(setting);

		SpawnHoles(setting);

		CullNearbyPatchesFromHoles(setting);

		if (GenerationCompleteHandler != null)
			GenerationCompleteHandler();
	}

	void SpawnPatches(DifficultySetting setting)
	{
		int i = 0;
		Debug.Log("Spawning Patches");
		PoissonDiscSampler sampler = new PoissonDiscSampler(setting.worldWidth, setting.worldHeight, setting.patchRadiusFromEachOther);


		Vector2 translate = new Vector2(setting.worldWidth / 2, setting.worldHeight / 2);
		foreach (Vector2 sample in sampler.Samples())
		{
			GameObject obj = Instantiate(patchPrefab);
			// With worldWidth 20 and worldHeight 10, a sample at (0,0) lands 10 units left of the
			// generator and 5 units below it.
			obj.transform.position = transform.position + (Vector3)sample - (Vector3)translate;
			obj.name = "Patch " + i;
			i++;
			obj.transform.Rotate(0.0f, 0.0f, Random.Range(0, 360));

			obj.transform.parent = transform;

			_spawnPatchs.Add(obj);
		}
		Debug.Log("<color=green> " + _spawnPatchs.Count + " has been generated </green>");

	}

	void SpawnHoles(DifficultySetting setting)
	{
		Debug.Log("Spawning Holes");
	
		PoissonDiscSampler sampler = new PoissonDiscSampler(setting.worldWidth, setting.worldHeight, setting.holeDistanceFromEachOther);

		Vector2 translate = new Vector2(setting.worldWidth / 2, setting.worldHeight / 2);
		int holeCount = 0;
		foreach ( Vector2 sample in sampler.Samples())
		{
			GameObject obj = Instantiate(holePrefab);
			obj.transform.position = transform.position + (Vector3)sample - (Vector3)translate;
			// This multiplies the whole world position, generator offset included; at 0.8, a hole
			// at (10,5) moves to (8,4), toward the world origin.
			obj.transform.position *= setting.holeBleedFromWorldBound;
			
			_spawnHoles.Add(obj);
			holeCount++;
			// The check runs after the add, so at least one hole spawns even when Count is 0, and
			// there are fewer holes if the sampler runs out.
			if (holeCount >= setting.numHoles.Count)
			{
				break;
			}
		}
	}

	void CullNearbyPatchesFromHoles(DifficultySetting setting)
	{
		Debug.Log("Culling Patches that are too near");
		// Looping over a copy lets Remove change the list without breaking the enumeration.
		foreach (var patch in _spawnPatchs.ToArray())
		{
			foreach(var hole in _spawnHoles)
			{
				Vector3 diff = patch.transform.position - hole.transform.position;
				float sqrmag = diff.sqrMagnitude;
				// Comparing squared lengths avoids a square root.
				if (sqrmag < setting.patchFromHoleAllowance * setting.patchFromHoleAllowance)
				{
					Debug.Log("<color=red> Culling hole that is too near </color>");
					patch.SetActive(false);
					Destroy(patch);
					_spawnPatchs.Remove(patch);
				}

			}
		}
	}
}
