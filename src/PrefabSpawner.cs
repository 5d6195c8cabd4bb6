using UnityEngine;
using Welrinor;

/// <summary>
/// Prefab spawner
/// </summary>
[RequireComponent(typeof(Transform))]
public class PrefabSpawner : MonoBehaviour {
	/// <summary>
	/// ALL spawns every prefab at every position. ANY spawns the one prefab returned by pickRandom
	/// at every position.
	/// </summary>
	public enum SpawnType{
		ALL,
		ANY
	};
	public PrefabSpawner.SpawnType
		spawnType;
	public GameObject[]
		prefabToSpawn;
	public SelfDestroy.KillType
		killType;
	public float
		maxLife = 5.0f;		// Life value for objects to be destroyed. Only used when Destroy killType is used
	/// <summary>
	/// When set, enabling this component spawns and disabling it calls Stop.
	/// </summary>
	public bool
		autoSpawnStopWithEnable;
	public Transform[]
		spawnPositions;
	private GameObject[]
		myObjs;				// Object reference so we can deactivate or destroy if used more than once
	
	void OnEnable(){
		if (autoSpawnStopWithEnable)
			Spawn();
	}
	void OnDisable(){
		if (autoSpawnStopWithEnable)
			Stop ();
	}
	/// <summary>
	/// Spawn this instance. On first spawn or when killType is different from cached objects, new gameobjects gets created. Otherwise, 
	/// old gameobject in DEACTIVATED mode get re-activated.
	/// </summary>
	public void Spawn(){
		bool regenerateObjs = false;
		// First spawn, or the previous spawn produced no objects.
		if (myObjs == null || myObjs.Length == 0) {
			regenerateObjs = true;
		} else if (killType == SelfDestroy.KillType.DESTROY) {		// Destroy - New objects will always be created cause cached objects here will be null
			regenerateObjs = true;
		} else if (killType == SelfDestroy.KillType.DEACTIVATE) {	// Deactivate - New objects may or may not be created
			// One missing object causes the rest to be destroyed and the full set spawned again,
			// so the cache never holds a partial set.
			foreach (GameObject o in myObjs) {
				if (o == null) {
					this.Clear ();
					regenerateObjs = true;
					break;
				}
			}
		}
		if (regenerateObjs) {
			if (spawnType == SpawnType.ALL){				// ALL
				// With no spawn positions, this object's own transform is the only parent.
				if(spawnPositions==null || spawnPositions.Length==0){
					myObjs = SpawnPrefabs (prefabToSpawn, new Transform[]{transform}, killType, maxLife);
				}else{
					myObjs = SpawnPrefabs (prefabToSpawn, spawnPositions, killType, maxLife);
				}
			} else if (spawnType == SpawnType.ANY) {	// ANY
				if(spawnPositions==null || spawnPositions.Length==0){
					myObjs = SpawnPrefabs (new GameObject[]{ WelrinorRandom.pickRandom<GameObject> (prefabToSpawn) }, new Transform[]{transform}, killType, maxLife);
				}else{
					myObjs = SpawnPrefabs (new GameObject[]{ WelrinorRandom.pickRandom<GameObject> (prefabToSpawn) }, spawnPositions, killType, maxLife);
				}
			}
		} else {
			foreach (GameObject o in myObjs) {
				if (o != null) {
					// Life is set before SetActive because SelfDestroy's OnEnable reads it to
					// schedule the next deactivation. Every cached object got a SelfDestroy in
					// SpawnPrefab.
					o.GetComponent<SelfDestroy> ().life = maxLife;
					o.SetActive (true);
				}
			}
		}
	}
	/// <summary>
	/// Stops generating new objects and either kills or de-activates all cached objects from being rendered
	/// </summary>
	public void Stop(){
		// Nothing has been spawned yet.
		if (myObjs == null)
			return;
		
		if (killType == SelfDestroy.KillType.DESTROY) {
			foreach (GameObject o in myObjs) {
				if(o!=null)
					Destroy(o);
			}
		} else if (killType == SelfDestroy.KillType.DEACTIVATE) {
			foreach (GameObject o in myObjs) {
				if(o!=null)
					o.SetActive(false);
			}
		}	
	}
	public void Clear(){
		foreach (GameObject o in myObjs) {
			if(o!=null){
				Destroy(o);
			}
		}
	}
	public static GameObject SpawnPrefab( GameObject prefabToSpawn, Transform parent, 
			SelfDestroy.KillType killType = SelfDestroy.KillType.DESTROY, 
			float maxLife = 5.0f ){
		
        // worldPositionStays is false, so the object lands at the parent's local origin, not the
        // world origin.
        GameObject go = (GameObject)GameObject.Instantiate(prefabToSpawn, Vector3.zero, Quaternion.identity);
        go.transform.SetParent(parent, false);
        // AddComponent runs Awake and OnEnable at once, but SelfDestroy only starts its timer in
        // Start, a frame later. So life and killType set below are in place in time.
        SelfDestroy sd = go.AddComponent<SelfDestroy>();
        sd.life = maxLife;
        go.AddComponent<SetParticleSortingLayer>();
        sd.killType = killType;
		
		return go;
	}
	public static GameObject[] SpawnPrefabs( GameObject[] prefabsToSpawn, Transform[] parents, 
			SelfDestroy.KillType killType = SelfDestroy.KillType.DESTROY, 
			float maxLife = 5.0f ){
		
		// Size is prefabs times parents, e.g. 2 prefabs at 3 positions give 6 objects, grouped by
		// prefab.
		GameObject[] goArray = new GameObject[prefabsToSpawn.Length * parents.Length];
		int i = 0;
		foreach( GameObject p in prefabsToSpawn){
			foreach(Transform r in parents){
				goArray[i++] = SpawnPrefab( p , r, killType, maxLife);
			}
		}
		return goArray;
	}
}
