/*
 * Turns on every non-null object in objects once delay seconds have passed after Start, or during
 * Start itself when delay is zero. PlayFromStart re-arms the countdown and Reset turns the objects
 * off.
 */
using UnityEngine;

public class ObjectActivator : MonoBehaviour {

    public GameObject[] objects;
    public float delay;

    private float timer;
    private bool done;

    void Start()
    {
        if(delay == 0)
        {
            Activate();
        }
        timer = delay;
    }

    void Update()
    {
        if(!done)
        {
            timer -= Time.deltaTime;
            // Strict comparison: with delay 0.5 the objects turn on in the first frame where the
            // accumulated time exceeds 0.5 seconds.
            if (timer < 0)
            {
                Activate();
            }
        }
    }

    private void Activate()
    {
        foreach (GameObject obj in objects)
        {
            if (obj != null)
                obj.SetActive(true);
        }
        done = true;
    }

    public void PlayFromStart()
    {
        timer = delay;
        done = false;
    }

    /// <summary>
    /// Leaves timer and done untouched, so the objects stay off until PlayFromStart runs; Unity
    /// also calls a method named Reset in the editor when the component is added or reset.
    /// </summary>
    public void Reset()
    {
        foreach (GameObject obj in objects)
        {
            if (obj != null)
                obj.SetActive(false);
        }
    }
}
