/*
 * Sets the attached Light's intensity from a curve of elapsed seconds, without looping;
 * PlayFromStart restarts at zero, and without a Light the component removes itself.
 */
using UnityEngine;

public class LightAnimator : MonoBehaviour
{
    public AnimationCurve Intensity;

    private float timer;

    private Light _light;


    // Use this for initialization
    void Start()
    {
        timer = 0;
        _light = gameObject.GetComponent<Light>();
        if(_light == null)
        {
            Object.Destroy(this);
        }


    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;

        _light.intensity = Intensity.Evaluate(timer);
    }

    public void PlayFromStart()
    {
        timer = 0;
    }
}
