/*
 * Repeatedly spawns a random prefab at this object's position after a random delay within
 * spawnRange. Each spawn destroys the previous one, so only the latest spawn from this player
 * remains.
 */
using UnityEngine;

public class LoopingEffectPlayer : MonoBehaviour {

    public GameObject[] prefabs;

    public Vector2 spawnRange = new Vector2();
    private float currentSpawnDelay = 0;
    private float timer = 0;

    private GameObject obj;

    // Use this for initialization
    void Start () {

        CalculateDelay();
    }
	
	// Update is called once per frame
	void Update () {
        
        timer += Time.deltaTime;
        if(timer > currentSpawnDelay)
        {
            Destroy(obj);
            obj = Instantiate(prefabs[Random.Range(0, prefabs.Length)]);
            obj.transform.position = transform.position;

            CalculateDelay();
        }
	}

    private void CalculateDelay()
    {
        timer = 0;
        // Picks the next delay between spawnRange.x and spawnRange.y seconds and restarts the
        // timer.
        currentSpawnDelay = Random.Range(spawnRange.x, spawnRange.y);
    }
}
