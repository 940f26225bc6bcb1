/*
 * Flipbook frame component driven by AnimatedTextureController's timer; it converts the frame
 * curve's value into a grid column and row.
 */
using UnityEngine;

public class FlipBook : AnimatedTextureComponent
{
    public int HorizontalCount;
    public int VerticalCount;
    int CurrentFrame;

    public Texture texture;

    public AnimationCurve Frame;

    void Start ()
    {
    }

    public override void UpdateCurve( float timer )
    {
        int animFrame = (int)Frame.Evaluate( timer );
        if ( CurrentFrame == animFrame )
            return;

        CurrentFrame = animFrame;

        int Horizontal = 0;
        if (CurrentFrame < HorizontalCount)
            Horizontal = CurrentFrame;
        else
            Horizontal = CurrentFrame % HorizontalCount;


        int Vertical = 0;

        // HorizontalCount must be nonzero; for example, frame 7 with 4 columns gives column 3, row
        // 1.
        Vertical = CurrentFrame / HorizontalCount;

        if ( Horizontal == Vertical )
            Debug.Log( "PLACEHOLDER" );
    }
}
