/*
 * Spawns copies of an effect prefab at random points in a Width by Height area in front of a
 * transform, one every spawnDelay seconds, while a timer counts down from duration. Spawned
 * objects are parented here and tracked so CleanUp can destroy them. This cleanup happens only
 * when the component is re-enabled more than 8 seconds after its last enable.
 */
using UnityEngine;
using Zenject;
using System.Collections.Generic;

public class RandomEffectSpawner : MonoBehaviour
{
    public GameObject effectToSpawn;
    public Transform spawnLocationOverride;

    public float spawnDelay;

    public float duration;

    private float timer;

    private float previousSpawn;

    private float lastEnableTime;

    public float Width;
    public float Height;

    [Inject]
    IUnityObjectManager ObjectManager;
    [Inject(Id="FromComponent")]
    IAbilityEffect AbilityEffect;

    public bool FaceTeamOnSpawn;

    List<GameObject> _spawnedEffects;

    private void CleanUp()
    {
        if (_spawnedEffects != null)
        {
            foreach (GameObject effect in _spawnedEffects)
            {
                ObjectManager.Destroy (effect);
            }
            _spawnedEffects.Clear ();
        }
        _spawnedEffects = new List<GameObject> ();
    }

    void Start () 
    {

    }

    private void OnEnable()
    {
        // Re-enabling within 8 seconds keeps earlier effects alive; after a longer gap, every
        // tracked effect is destroyed and the list starts over.
        if (_spawnedEffects == null || Time.time > lastEnableTime + 8.0f) {
            CleanUp ();
        }
        lastEnableTime = Time.time;

        timer = duration;
        // Starting previousSpawn at duration delays the first spawn until more than spawnDelay has
        // elapsed.
        previousSpawn = duration;
    }

    // Update is called once per frame
    void Update () 
    {
        if (timer > 0) 
        {
            timer -= Time.deltaTime;
            // With duration 3 and spawnDelay 0.5, the first spawn happens on the first frame where
            // timer drops below 2.5, and the next one is measured from that frame's timer value;
            // at most one spawn occurs per frame.
            if (previousSpawn - timer > spawnDelay) {
                previousSpawn = timer;
                Spawn ();
            }
        }
    }

    void Spawn()
    {
        if (ObjectManager == null) {
            Debug.LogError ("No IUnityObjectManager found");
            return;
        }

        float xPos = Random.Range (-Width / 2.0f, Width / 2.0f);
        // x is centered on the transform and z runs forward from 0 to Height, both in local space
        // before TransformPoint.
        float zPos = Random.Range (0, Height);

        Transform specifiedTransform = (spawnLocationOverride == null) ? this.transform : spawnLocationOverride;

        Vector3 pos = specifiedTransform.TransformPoint(new Vector3(xPos, 0, zPos));
        Quaternion rot = Quaternion.identity;

        // TeamB effects are turned 180 degrees about Y.
        if (FaceTeamOnSpawn && AbilityEffect.Team == Team.TeamB) { 
            rot = Quaternion.Euler (new Vector3 (0f, 180f, 0.0f));
        }

        GameObject spawnedEffect = ObjectManager.Instantiate (effectToSpawn, pos, rot, this.transform);
        _spawnedEffects.Add (spawnedEffect);
    }

}
