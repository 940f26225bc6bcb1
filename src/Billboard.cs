/*
 * Keeps the object facing along the main camera's view direction, scales it by a distance curve
 * and hides its children beyond 80 units.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{

    public float ScaleMod = 0.33f;

    float distance;

    float cullDistance = 80;

    public AnimationCurve sizeOverDistance;


    // Use this for initialization
    void Start ()
    {
        Orient();
    }
    
    // Update is called once per frame
    void Update ()
    {
        Orient();
    }

    void Orient()
    {
        transform.forward = Camera.main.transform.forward;

        distance = Vector3.Distance( Camera.main.transform.position, transform.position );
        // Scale is 0.003 × curve(distance) × ScaleMod; for example, a curve value of 2 and
        // ScaleMod 0.33 give 0.00198.
        transform.localScale = new Vector3( 0.003f, 0.003f, 0.003f )* sizeOverDistance.Evaluate( distance ) * ScaleMod;

        if ( distance > cullDistance )
            HideShowChildren( false );
        
    }

    public void HideShowChildren( bool show )
    {
        if ( distance > cullDistance )
            show = false;

        // The first child's state stands for all children, so at least one child is required.
        if ( transform.GetChild( 0 ).gameObject.activeSelf == show )
            return;

        for ( int i = 0; i < transform.childCount; i++ )
        {
            transform.GetChild( i ).gameObject.SetActive( show );
        }
    }
}
