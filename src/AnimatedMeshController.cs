/*
 * Drives shader float properties on this object's material from animation curves over a looping
 * timer. Start picks the material from a particle, UI image or mesh renderer and records the
 * material's starting values. Update then writes each enabled curve group every frame unless
 * paused. PlayFromStart writes the recorded values back, unpauses and restarts the timer at zero,
 * while Pause freezes the last written values. The material is destroyed with this component.
 */
using UnityEngine;

public class AnimatedMeshController : MonoBehaviour
{
    public bool pauseAtStart = false;

    public bool UseAmp = false;
    public AnimationCurve AnimateAmplitude;

    public bool UseOffset = false;
    public AnimationCurve AnimXHorizontal;
    public AnimationCurve AnimXVertical;
    public AnimationCurve AnimYHorizontal;
    public AnimationCurve AnimYVertical;
    public AnimationCurve AnimZHorizontal;
    public AnimationCurve AnimZVertical;

    public bool UseAmpScale = false;
    public AnimationCurve AmpScale;

    Material mat;

    /// <summary>
    /// Seconds since the animation last started or looped; every curve is evaluated at this value.
    /// </summary>
    float timer;
    public float loopPoint = 99;

    float defAnimateAmplitude;

    float defAnimXHorizontal;
    float defAnimXVertical;
    float defAnimYHorizontal;
    float defAnimYVertical;
    float defAnimZHorizontal;
    float defAnimZVertical;

    float defAmpScale;

    bool paused = false;

    void Start()
    {
        SetMaterial();
        GrabDefaults();
        if ( pauseAtStart )
            Pause();
    }
    void Update ()
    {
        if ( paused )
            return;

        timer += Time.deltaTime;

        // The timer returns to zero rather than subtracting loopPoint, so with loopPoint 2 a frame
        // that reaches 2.03 restarts at 0 and the overshoot is dropped.
        if ( timer > loopPoint )
            timer = 0;

        if ( UseAmp )
            mat.SetFloat( "_Amp", AnimateAmplitude.Evaluate( timer ) );

        if ( UseOffset )
        {
            mat.SetFloat( "_AnimXH", AnimXHorizontal.Evaluate( timer ) );
            mat.SetFloat( "_AnimXV", AnimXVertical.Evaluate( timer ) );
            mat.SetFloat( "_AnimYH", AnimYHorizontal.Evaluate( timer ) );
            mat.SetFloat( "_AnimYV", AnimYVertical.Evaluate( timer ) );
            mat.SetFloat( "_AnimZH", AnimZHorizontal.Evaluate( timer ) );
            mat.SetFloat( "_AnimZV", AnimZVertical.Evaluate( timer ) );
        }

        if ( UseAmpScale )
            mat.SetFloat( "_AmpScale", AmpScale.Evaluate( timer ) );
    }

    //reset material
	void OnDestroy()
    {
        // The material here is a per-object instance, either from renderer.material or the copy
        // made for an Image, so destroying it releases only this object's copy.
        Destroy( mat );
    }

    //set which material to control the values of. 
    void SetMaterial()
    {
        // Renderers are checked in the order particle, UI image, mesh; the first one found
        // supplies the material, and if none is present mat stays null.
        if ( gameObject.GetComponent<ParticleSystemRenderer>() != null)
        {
            mat = gameObject.GetComponent<ParticleSystemRenderer>().material;
            return;
        }
            
        if ( gameObject.GetComponent<UnityEngine.UI.Image>() != null)
        {
            // UI images share their material, so a new copy is made and assigned back before any
            // property is changed.
            mat = new Material( gameObject.GetComponent<UnityEngine.UI.Image>().material );
            gameObject.GetComponent<UnityEngine.UI.Image>().material = mat;
            return;
        }
            
        if ( gameObject.GetComponent<MeshRenderer>() != null )
        {
            mat = gameObject.GetComponent<MeshRenderer>().material;
            return;
        }
    }

    //save the orginal settings of the material
    public void GrabDefaults()
    {
        defAnimateAmplitude = mat.GetFloat( "_Amp" );

        defAnimXHorizontal = mat.GetFloat( "_AnimXH" );
        defAnimXVertical = mat.GetFloat( "_AnimXV" );
        defAnimYHorizontal = mat.GetFloat( "_AnimYH" );
        defAnimYVertical = mat.GetFloat( "_AnimYV" );
        defAnimZHorizontal = mat.GetFloat( "_AnimZH" );
        defAnimZVertical = mat.GetFloat( "_AnimZV" );

        defAmpScale = mat.GetFloat( "_AmpScale" );
    }

    //restore material to default values
    public void RestoreDefaults()
    {
        // Allows restoring before Start has run: the material is found and its values recorded
        // first.
        if ( mat == null )
        {
            SetMaterial();
            GrabDefaults();
        }

        mat.SetFloat( "_Amp", defAnimateAmplitude );

        if ( UseOffset )
        {
            mat.SetFloat( "_AnimXH", defAnimXHorizontal );
            mat.SetFloat( "_AnimXV", defAnimXVertical );
            mat.SetFloat( "_AnimYH", defAnimYHorizontal );
            mat.SetFloat( "_AnimYV", defAnimYVertical );
            mat.SetFloat( "_AnimZH", defAnimZHorizontal );
            mat.SetFloat( "_AnimZV", defAnimZVertical );

            mat.SetFloat( "_AmpScale", defAmpScale );
        }
    }

    //pause the animation
    public void Pause()
    {
        paused = true;
    }

    public void PlayFromStart()
    {
        RestoreDefaults();

        paused = false;
        timer = 0;
    }
}
