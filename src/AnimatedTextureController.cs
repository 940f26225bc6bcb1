/*
 * Animates a material's shader floats, texture offsets and blend-colour alpha from animation
 * curves on a looping timer, and passes the same timer to the attached AnimatedTextureComponent
 * list so they animate in step. The material comes from the first particle, UI image, mesh or
 * trail renderer found on this object. GrabDefaults records starting values and RestoreDefaults
 * writes them back. PlayFromStart restores, unpauses, resets the timer to zero and immediately
 * applies every enabled curve at time zero. Because OnEnable calls PlayFromStart, the animation
 * starts over each time the component is enabled.
 */
using UnityEngine;

public class AnimatedTextureController : MonoBehaviour
{
    public bool pauseAtStart = false;

    /// <summary>
    /// Each entry is advanced with the controller's timer after the material properties are written
    /// each frame.
    /// </summary>
    public AnimatedTextureComponent[] components;

    public bool UseAmp = false;
    public AnimationCurve AnimateAmplitude;

    public bool UseAmp2 = false;
    public AnimationCurve AnimateAmplitude2;

    public bool UseTexOffset = false;
    public AnimationCurve TextureOffsetX;
    public AnimationCurve TextureOffsetY;

    public bool UseNoiseOffset = false;
    public AnimationCurve NoiseOffsetX;
    public AnimationCurve NoiseOffsetY;

    public bool UseNoiseOffset2 = false;
    public AnimationCurve NoiseOffsetX2;
    public AnimationCurve NoiseOffsetY2;

    public bool UseAlphaCuttOff = false;
    public AnimationCurve AlphaCutOff;

    public bool UseBrightness = false;
    public AnimationCurve Brightness;

    public bool UseBlendColorAmount = false;
    public AnimationCurve BlendColorAmount;

    Material mat;

    float timer;
    public float loopPoint = 99;

    float defAnimateAmplitude;
    float defAnimateAmplitude2;

    float defTextureOffsetX;
    float defTextureOffsetY;

    float defNoiseOffsetX;
    float defNoiseOffsetY;

    float defNoiseOffsetX2;
    float defNoiseOffsetY2;

    float defAlphaCutOff;

    float defBrightness;

    float defBlendColorAmount;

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

        // Overshoot past loopPoint is discarded: with loopPoint 1.5, a timer of 1.52 becomes 0,
        // not 0.02.
        if ( timer > loopPoint )
            timer = 0;

        if ( UseAmp )
            mat.SetFloat( "_Amp", AnimateAmplitude.Evaluate( timer ) );

        if ( UseAmp2 )
            mat.SetFloat( "_Amp2", AnimateAmplitude2.Evaluate( timer ) );

        if ( UseTexOffset )
        { 
            // Both offset curves are sampled at the same time to build one Vector2; the texture's
            // tiling is left as it is.
            mat.SetTextureOffset( "_MainTex", new Vector2( TextureOffsetX.Evaluate( timer ), TextureOffsetY.Evaluate( timer ) ) );
        }

        if ( UseNoiseOffset )
        {
            mat.SetTextureOffset( "_NoiseMap", new Vector2( NoiseOffsetX.Evaluate(timer), NoiseOffsetY.Evaluate(timer) ) );
        }

        if (UseNoiseOffset2)
        {
            mat.SetTextureOffset("_NoiseMap2", new Vector2(NoiseOffsetX2.Evaluate(timer), NoiseOffsetY2.Evaluate(timer)));
        }

        if ( UseAlphaCuttOff )
            mat.SetFloat( "_AlphaThreshold", AlphaCutOff.Evaluate( timer ));

        if (UseBrightness)
            mat.SetFloat("_Brightness", Brightness.Evaluate(timer));

        if (UseBlendColorAmount)
        {
            // Only the alpha channel is animated; the red, green and blue already on the material
            // are read back and kept.
            Vector4 col = mat.GetColor("_BlendColor");
            mat.SetColor("_BlendColor", new Vector4(col.x, col.y, col.z, BlendColorAmount.Evaluate(timer)));
        }

        // Components run after the material updates, so they see the same timer value for this
        // frame.
        foreach (AnimatedTextureComponent component in components)
            component.UpdateCurve(timer);
    }

    //reset material
	void OnDestroy()
    {
        Destroy( mat );
    }

    /// <summary>
    /// OnEnable runs before Start, so on the first enable mat is still null and RestoreDefaults
    /// locates the material and records its values itself.
    /// </summary>
    void OnEnable()
    {
        PlayFromStart();
    }

    //set which material to control the values of. 
    void SetMaterial()
    {
        if ( gameObject.GetComponent<ParticleSystemRenderer>() != null)
        {
            mat = gameObject.GetComponent<ParticleSystemRenderer>().material;
            return;
        }
            
        if ( gameObject.GetComponent<UnityEngine.UI.Image>() != null)
        {
            UnityEngine.UI.Image image = gameObject.GetComponent<UnityEngine.UI.Image>();
            // The image's shared material is cloned and the clone assigned to the image, so later
            // property changes affect only this image.
            image.material = Instantiate( image.material );
            mat = image.material;
            return;
        }
            
        if ( gameObject.GetComponent<MeshRenderer>() != null )
        {
            mat = gameObject.GetComponent<MeshRenderer>().material;
            return;
        }

        if ( gameObject.GetComponent<TrailRenderer>() != null )
        {
            mat = gameObject.GetComponent<TrailRenderer>().material;
            return;
        }
    }

    //save the orginal settings of the material
    public void GrabDefaults()
    {
        // _Amp and the main-texture and noise-map offsets are read unconditionally; the optional
        // properties are read only when their flag is set, matching the flags RestoreDefaults
        // checks when writing them back.
        defAnimateAmplitude = mat.GetFloat( "_Amp" );

        if ( UseAmp2 )
            defAnimateAmplitude2 = mat.GetFloat( "_Amp2" );

        defTextureOffsetX = mat.GetTextureOffset( "_MainTex" ).x;
        defTextureOffsetY = mat.GetTextureOffset( "_MainTex" ).y;

        defNoiseOffsetX = mat.GetTextureOffset( "_NoiseMap" ).x;
        defNoiseOffsetY = mat.GetTextureOffset( "_NoiseMap" ).y;

        if ( UseNoiseOffset2 )
        {
            defNoiseOffsetX2 = mat.GetTextureOffset( "_NoiseMap2" ).x;
            defNoiseOffsetY2 = mat.GetTextureOffset( "_NoiseMap2" ).y;
        }

        if ( UseAlphaCuttOff )
            defAlphaCutOff = mat.GetFloat( "_AlphaThreshold" );

        if ( UseBrightness )
            defBrightness = mat.GetFloat("_Brightness");

        if (UseBlendColorAmount)
        {
            defBlendColorAmount = mat.GetColor("_BlendColor").a;
        }
    }

    //restore material to default values
    public void RestoreDefaults()
    {
        // Lets RestoreDefaults, and so PlayFromStart called from OnEnable, run before Start has
        // set up the material.
        if ( mat == null )
        {
            SetMaterial();
            GrabDefaults();
        }

        mat.SetFloat( "_Amp", defAnimateAmplitude );

        if (UseAmp2)
            mat.SetFloat("_Amp2", defAnimateAmplitude2);

        mat.SetTextureOffset( "_MainTex", new Vector2( defTextureOffsetX, defTextureOffsetY ) );

        mat.SetTextureOffset( "_NoiseMap", new Vector2( defNoiseOffsetX, defNoiseOffsetY ) );

        if ( UseNoiseOffset2 )
        {
            mat.SetTextureOffset( "_NoiseMap2", new Vector2( defNoiseOffsetX2, defNoiseOffsetY2 ) );
        }
        
        if ( UseAlphaCuttOff )
            mat.SetFloat( "_AlphaThreshold", defAlphaCutOff );

        if ( UseBrightness )
            mat.SetFloat("_Brightness", defBrightness);

        if (UseBlendColorAmount)
        {
            Vector4 col = mat.GetColor("_BlendColor");
            // Restores only the recorded alpha, keeping whatever colour the material currently
            // has.
            mat.SetColor("_BlendColor", new Vector4(col.x, col.y, col.z, defBlendColorAmount));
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

        // Applying the curves at time zero right away means the first rendered frame shows the
        // animation's start values rather than the restored defaults.
        if ( UseAmp )
            mat.SetFloat( "_Amp", AnimateAmplitude.Evaluate( timer ) );

        if ( UseAmp2 )
            mat.SetFloat( "_Amp2", AnimateAmplitude2.Evaluate( timer ));

        if ( UseTexOffset )
        {
            mat.SetTextureOffset( "_MainTex", new Vector2( TextureOffsetX.Evaluate( timer ), TextureOffsetY.Evaluate( timer )  ) );
        }

        if ( UseNoiseOffset )
        {
            mat.SetTextureOffset( "_NoiseMap", new Vector2( NoiseOffsetX.Evaluate(timer), NoiseOffsetY.Evaluate(timer) ) );
        }

        if (UseNoiseOffset2)
        {
            mat.SetTextureOffset("_NoiseMap2", new Vector2(NoiseOffsetX2.Evaluate(timer), NoiseOffsetY2.Evaluate(timer)));
        }

        if ( UseAlphaCuttOff )
            mat.SetFloat( "_AlphaThreshold", AlphaCutOff.Evaluate( timer ));

        if ( UseBrightness )
            mat.SetFloat("_Brightness", Brightness.Evaluate(timer));

        if (UseBlendColorAmount)
        {
            Vector4 col = mat.GetColor("_BlendColor");
            mat.SetColor("_BlendColor", new Vector4(col.x, col.y, col.z, BlendColorAmount.Evaluate(timer)));
        }
    }
}
