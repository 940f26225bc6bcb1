/*
 * Plays a frame index on a copy of the particle renderer's first material from a looping curve,
 * optionally setting _FlipV.
 */
using UnityEngine;

public class TrailController : MonoBehaviour {

    Material mat;

    public AnimationCurve frame;

    float timer;
    public float loopPoint = 99;

    public bool FlipV = false;

    void Start()
    {
        mat = new Material( gameObject.GetComponent<ParticleSystemRenderer>().materials[ 0 ] );
        gameObject.GetComponent<ParticleSystemRenderer>().materials[ 0 ] = mat;
        mat = gameObject.GetComponent<ParticleSystemRenderer>().materials[ 0 ];

        if ( FlipV )
        {
            mat.SetFloat( "_FlipV", 1 );
        }
    }

    void Update()
    {
        timer += Time.deltaTime;

        // Overshoot past loopPoint is dropped and the timer restarts at zero.
        if ( timer > loopPoint )
            timer = 0;

        int animFrame = (int)frame.Evaluate( timer );

        // The frame is clamped to 0–4 after truncation: a curve value of 5.7 gives 4, and -0.5
        // truncates to 0.
        animFrame = Mathf.Min( animFrame, 4);
        animFrame = Mathf.Max( animFrame, 0);

        mat.SetFloat( "_FrameIndex", animFrame );
    }

    //reset material
    void OnDestroy()
    {
        Destroy( mat );
    }

}
