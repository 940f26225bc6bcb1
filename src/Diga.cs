/*
 * Thin wrapper classes forward instance calls to Unity's static APIs for Vector4, the VR device,
 * VR settings and WWW, so callers can reach those APIs through interfaces instead of static
 * classes. DiUtilities holds one static map from each interface type to the wrapper class that
 * implements it. The map is filled once in its static constructor. Callers look up the class, or
 * get a new instance created by reflection, by interface type. MapInterface can add or replace
 * entries at runtime, and because the map is static, the change is seen through every DiUtilities
 * instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds no state; each member forwards directly to the Vector4 static of the same name. Lerp
/// clamps t to [0,1] but LerpUnclamped does not, so with a = zero, b = one and t = 2, Lerp gives
/// (1,1,1,1) and LerpUnclamped gives (2,2,2,2).
/// </summary>
public class DiVector4 : IVector4
{
        public DiVector4() { }
       public Vector4 Lerp (Vector4 a, Vector4 b, float t) { return Vector4.Lerp(a, b, t); }
       public Vector4 LerpUnclamped (Vector4 a, Vector4 b, float t) { return Vector4.LerpUnclamped(a, b, t); }
       /// <summary>
       /// Steps at most maxDistanceDelta toward target without overshooting. From zero toward
       /// (3,4,0,0) with a delta of 1 it gives (0.6,0.8,0,0); with a delta of 10 it returns target
       /// exactly.
       /// </summary>
       public Vector4 MoveTowards (Vector4 current, Vector4 target, float maxDistanceDelta) { return Vector4.MoveTowards(current, target, maxDistanceDelta); }
       /// <summary>
       /// Multiplies component by component, so (1,2,3,4) scaled by (2,2,0,1) gives (2,4,0,4); this
       /// is not a dot product.
       /// </summary>
       public Vector4 Scale (Vector4 a, Vector4 b) { return Vector4.Scale(a, b); }
       /// <summary>
       /// Unity's Normalize returns zero for vectors whose magnitude is extremely small, so callers
       /// get no division-by-zero result.
       /// </summary>
       public Vector4 Normalize (Vector4 a) { return Vector4.Normalize(a); }
       public float Dot (Vector4 a, Vector4 b) { return Vector4.Dot(a, b); }
       public Vector4 Project (Vector4 a, Vector4 b) { return Vector4.Project(a, b); }
       public float Distance (Vector4 a, Vector4 b) { return Vector4.Distance(a, b); }
       public float Magnitude (Vector4 a) { return Vector4.Magnitude(a); }
       /// <summary>
       /// Skips the square root: for (3,4,0,0) this gives 25, while Magnitude gives 5. It is suited
       /// to comparing lengths against a squared threshold.
       /// </summary>
       public float SqrMagnitude (Vector4 a) { return Vector4.SqrMagnitude(a); }
       public Vector4 Min (Vector4 lhs, Vector4 rhs) { return Vector4.Min(lhs, rhs); }
       public Vector4 Max (Vector4 lhs, Vector4 rhs) { return Vector4.Max(lhs, rhs); }
       /// <summary>
       /// Vector4 is a struct, so zero and one hand each caller its own copy, and changing the
       /// result cannot alter later reads.
       /// </summary>
       public Vector4 zero { get { return Vector4.zero; } }
       public Vector4 one { get { return Vector4.one; } }

}

/// <summary>
/// Read-only forwarding to UnityEngine.VR.VRDevice; each property read queries Unity again and
/// nothing is cached in the wrapper.
/// </summary>
public class DiVRDevice : IVRDevice {
        public DiVRDevice() { }
       public System.IntPtr GetNativePtr () { return UnityEngine.VR.VRDevice.GetNativePtr(); }
       public bool isPresent { get { return UnityEngine.VR.VRDevice.isPresent; } }
       public string model { get { return UnityEngine.VR.VRDevice.model; } }

}

/// <summary>
/// The setters write straight through to Unity's global VR settings. Changing enabled,
/// showDeviceView or renderScale through any instance therefore affects the whole application, not
/// just this object.
/// </summary>
public class DiVRSettings : IVRSettings {
        public DiVRSettings() { }
       public bool enabled { get { return UnityEngine.VR.VRSettings.enabled; } set { UnityEngine.VR.VRSettings.enabled = value; } }
       public bool showDeviceView { get { return UnityEngine.VR.VRSettings.showDeviceView; } set { UnityEngine.VR.VRSettings.showDeviceView = value; } }
       public float renderScale { get { return UnityEngine.VR.VRSettings.renderScale; } set { UnityEngine.VR.VRSettings.renderScale = value; } }

}

/// <summary>
/// Forwards to WWW's static URL-escaping and cached-download helpers; the wrapper keeps no state
/// between calls.
/// </summary>
public class DiWWW : IWWW {
        public DiWWW() { }
       public string EscapeURL (string s) { return WWW.EscapeURL(s); }
       /// <summary>
       /// The Encoding overloads pass the encoding on unchanged; the single-argument forms use
       /// whatever default WWW applies.
       /// </summary>
       public string EscapeURL (string s, System.Text.Encoding e) { return WWW.EscapeURL(s, e); }
       public string UnEscapeURL (string s) { return WWW.UnEscapeURL(s); }
       public string UnEscapeURL (string s, System.Text.Encoding e) { return WWW.UnEscapeURL(s, e); }
       /// <summary>
       /// The four LoadFromCacheOrDownload overloads differ only in how the cached version is
       /// named, by an int version or a Hash128. Each has an optional crc passed through unchanged,
       /// and each returns the WWW object Unity creates.
       /// </summary>
       public WWW LoadFromCacheOrDownload (string url, int version) { return WWW.LoadFromCacheOrDownload(url, version); }
       public WWW LoadFromCacheOrDownload (string url, int version, uint crc) { return WWW.LoadFromCacheOrDownload(url, version, crc); }
       public WWW LoadFromCacheOrDownload (string url, UnityEngine.Hash128 hash) { return WWW.LoadFromCacheOrDownload(url, hash); }
       public WWW LoadFromCacheOrDownload (string url, UnityEngine.Hash128 hash, uint crc) { return WWW.LoadFromCacheOrDownload(url, hash, crc); }

}


/// <summary>
/// Registry that resolves an interface type to its concrete wrapper class, either as a Type or as a
/// freshly created object.
/// </summary>
public class DiUtilities
{
    /// <summary>
    /// Static and shared by all instances. Keys are interface types, values are the classes handed
    /// out for them.
    /// </summary>
    static private Dictionary<Type, Type> TypeMap;

    /// <summary>
    /// Runs once, before the first use of DiUtilities. Dictionary.Add throws on a duplicate key, so
    /// listing the same interface twice here would make the type initializer fail and every later
    /// use of the class throw TypeInitializationException.
    /// </summary>
    static DiUtilities()
    {
        TypeMap = new Dictionary<Type, Type>();
        TypeMap.Add(typeof(System.IO.IFile), typeof(System.IO.DiFile));
        TypeMap.Add(typeof(System.IO.IDirectory), typeof(System.IO.DiDirectory));

        TypeMap.Add(typeof(IHandheld), typeof(DiHandheld));
        TypeMap.Add(typeof(ITouchScreenKeyboard), typeof(DiTouchScreenKeyboard));
        TypeMap.Add(typeof(IAndroidInput), typeof(DiAndroidInput));
        TypeMap.Add(typeof(IAndroidJNI), typeof(DiAndroidJNI));
        TypeMap.Add(typeof(IAndroidJNIHelper), typeof(DiAndroidJNIHelper));

        TypeMap.Add(typeof(IAnimationCurve), typeof(DiAnimationCurve));
        TypeMap.Add(typeof(IAnimator), typeof(DiAnimator));
        TypeMap.Add(typeof(IAnimatorUtility), typeof(DiAnimatorUtility));
        TypeMap.Add(typeof(IApplication), typeof(DiApplication));
        TypeMap.Add(typeof(IAssert), typeof(DiAssert));
        TypeMap.Add(typeof(IAssetBundle), typeof(DiAssetBundle));
        TypeMap.Add(typeof(IAudioClip), typeof(DiAudioClip));
        TypeMap.Add(typeof(IAudioListener), typeof(DiAudioListener));
        TypeMap.Add(typeof(IAudioSettings), typeof(DiAudioSettings));
        TypeMap.Add(typeof(IAudioSource), typeof(DiAudioSource));
        TypeMap.Add(typeof(IAvatarBuilder), typeof(DiAvatarBuilder));

        TypeMap.Add(typeof(ICaching), typeof(DiCaching));
        TypeMap.Add(typeof(ICamera), typeof(DiCamera));
        TypeMap.Add(typeof(ICanvas), typeof(DiCanvas));
        TypeMap.Add(typeof(ICanvasRenderer), typeof(DiCanvasRenderer));
        TypeMap.Add(typeof(IColor), typeof(DiColor));
        TypeMap.Add(typeof(IColor32), typeof(DiColor32));
        TypeMap.Add(typeof(IColorUtility), typeof(DiColorUtility));
        TypeMap.Add(typeof(IComputeBuffer), typeof(DiComputeBuffer));
        TypeMap.Add(typeof(IConnectionConfig), typeof(DiConnectionConfig));
        TypeMap.Add(typeof(ICrashReport), typeof(DiCrashReport));
        TypeMap.Add(typeof(ICullingGroup), typeof(DiCullingGroup));

        TypeMap.Add(typeof(IDataUtility), typeof(DiDataUtility));
        TypeMap.Add(typeof(IDebug), typeof(DiDebug));
        TypeMap.Add(typeof(IDisplay), typeof(DiDisplay));
        TypeMap.Add(typeof(IDownloadHandlerAssetBundle), typeof(DiDownloadHandlerAssetBundle));
        TypeMap.Add(typeof(IDownloadHandlerBuffer), typeof(DiDownloadHandlerBuffer));
        TypeMap.Add(typeof(IDownloadHandlerTexture), typeof(DiDownloadHandlerTexture));
        TypeMap.Add(typeof(IDynamicGI), typeof(DiDynamicGI));

        TypeMap.Add(typeof(IEvent), typeof(DiEvent));

        TypeMap.Add(typeof(IFloatComparer), typeof(DiFloatComparer));
        TypeMap.Add(typeof(IFont), typeof(DiFont));

        TypeMap.Add(typeof(IGameCenterPlatform), typeof(DiGameCenterPlatform));
        TypeMap.Add(typeof(IGameObject), typeof(DiGameObject));
        TypeMap.Add(typeof(IGeometryUtility), typeof(DiGeometryUtility));
        TypeMap.Add(typeof(IGIDebugVisualisation), typeof(DiGIDebugVisualisation));
        TypeMap.Add(typeof(IGizmos), typeof(DiGizmos));
        TypeMap.Add(typeof(IGL), typeof(DiGL));
        TypeMap.Add(typeof(IGraphics), typeof(DiGraphics));
        TypeMap.Add(typeof(IGraphicsSettings), typeof(DiGraphicsSettings));
        TypeMap.Add(typeof(IGUI), typeof(DiGUI));
        TypeMap.Add(typeof(IGUIContent), typeof(DiGUIContent));
        TypeMap.Add(typeof(IGUILayout), typeof(DiGUILayout));
        TypeMap.Add(typeof(IGUILayoutUtility), typeof(DiGUILayoutUtility));
        TypeMap.Add(typeof(IGUIStyle), typeof(DiGUIStyle));
        TypeMap.Add(typeof(IGUIUtility), typeof(DiGUIUtility));

        TypeMap.Add(typeof(IHash128), typeof(DiHash128));
        TypeMap.Add(typeof(IHumanTrait), typeof(DiHumanTrait));

        TypeMap.Add(typeof(IInput), typeof(DiInput));
        TypeMap.Add(typeof(IInputTracking), typeof(DiInputTracking));
        TypeMap.Add(typeof(IJsonUtility), typeof(DiJsonUtility));

        TypeMap.Add(typeof(ILayerMask), typeof(DiLayerMask));
        TypeMap.Add(typeof(ILight), typeof(DiLight));
        TypeMap.Add(typeof(ILightmapSettings), typeof(DiLightmapSettings));
        TypeMap.Add(typeof(ILightProbes), typeof(DiLightProbes));
        TypeMap.Add(typeof(ILODGroup), typeof(DiLODGroup));

        TypeMap.Add(typeof(IMasterServer), typeof(DiMasterServer));
        TypeMap.Add(typeof(IMathf), typeof(DiMathf));
        TypeMap.Add(typeof(IMathfInternal), typeof(DiMathfInternal));
        TypeMap.Add(typeof(IMatrix4x4), typeof(DiMatrix4x4));
        TypeMap.Add(typeof(IMonoBehaviour), typeof(DiMonoBehaviour));

        TypeMap.Add(typeof(INavMesh), typeof(DiNavMesh));
        TypeMap.Add(typeof(INetwork), typeof(DiNetwork));

        TypeMap.Add(typeof(IObject), typeof(DiObject));

        TypeMap.Add(typeof(IParticlePhysicsExtensions), typeof(DiParticlePhysicsExtensions));
        TypeMap.Add(typeof(IPhysics), typeof(DiPhysics));
        TypeMap.Add(typeof(IPhysics2D), typeof(DiPhysics2D));
        TypeMap.Add(typeof(IPlayerPrefs), typeof(DiPlayerPrefs));
        TypeMap.Add(typeof(IProceduralMaterial), typeof(DiProceduralMaterial));

        TypeMap.Add(typeof(IQualitySettings), typeof(DiQualitySettings));
        TypeMap.Add(typeof(IQuaternion), typeof(DiQuaternion));

        TypeMap.Add(typeof(IRandom), typeof(DiRandom));
        TypeMap.Add(typeof(IRect), typeof(DiRect));
        TypeMap.Add(typeof(IRectTransformUtility), typeof(DiRectTransformUtility));
        TypeMap.Add(typeof(IReflectionProbe), typeof(DiReflectionProbe));
        TypeMap.Add(typeof(IRenderSettings), typeof(DiRenderSettings));
        TypeMap.Add(typeof(IRenderTexture), typeof(DiRenderTexture));
        TypeMap.Add(typeof(IResources), typeof(DiResources));

        TypeMap.Add(typeof(ISceneManager), typeof(DiSceneManager));
        TypeMap.Add(typeof(IScreen), typeof(DiScreen));
        TypeMap.Add(typeof(IScriptableObject), typeof(DiScriptableObject));
        TypeMap.Add(typeof(IShader), typeof(DiShader));
        TypeMap.Add(typeof(ISocial), typeof(DiSocial));
        TypeMap.Add(typeof(ISortingLayer), typeof(DiSortingLayer));
        TypeMap.Add(typeof(ISprite), typeof(DiSprite));
        TypeMap.Add(typeof(IStackTraceUtility), typeof(DiStackTraceUtility));
        TypeMap.Add(typeof(IStaticBatchingUtility), typeof(DiStaticBatchingUtility));
        TypeMap.Add(typeof(ISystemInfo), typeof(DiSystemInfo));

        TypeMap.Add(typeof(ITerrain), typeof(DiTerrain));
        TypeMap.Add(typeof(ITexture), typeof(DiTexture));
        TypeMap.Add(typeof(ITexture2D), typeof(DiTexture2D));
        TypeMap.Add(typeof(ITime), typeof(DiTime));

        TypeMap.Add(typeof(IUIVertex), typeof(DiUIVertex));
        TypeMap.Add(typeof(IUnityEventBase), typeof(DiUnityEventBase));
        TypeMap.Add(typeof(IUnityEventQueueSystem), typeof(DiUnityEventQueueSystem));
        TypeMap.Add(typeof(IUnityWebRequest), typeof(DiUnityWebRequest));
        TypeMap.Add(typeof(IUtility), typeof(DiUtility));

        TypeMap.Add(typeof(IVector2), typeof(DiVector2));
        TypeMap.Add(typeof(IVector3), typeof(DiVector3));
        TypeMap.Add(typeof(IVector4), typeof(DiVector4));

        TypeMap.Add(typeof(IVRDevice), typeof(DiVRDevice));
        TypeMap.Add(typeof(IVRSettings), typeof(DiVRSettings));

        TypeMap.Add(typeof(IWWW), typeof(DiWWW));
    }

    /// <summary>
    /// Because the getter uses yield, the keys are read lazily while the caller iterates. Adding a
    /// new interface through MapInterface during that iteration changes the dictionary and makes
    /// the enumerator throw InvalidOperationException.
    /// </summary>
    public IEnumerable<System.Type> Interfaces
    {
        get
        {
            foreach (System.Type facade in TypeMap.Keys)
            {
                yield return facade; 
            }
        }
    }

    /// <summary>
    /// Only turns T into a Type and defers to the non-generic overload, so both forms share the
    /// same lookup and failure behaviour.
    /// </summary>
    public System.Type GetClassForInterface<T>()
    {
        return GetClassForInterface(typeof(T));
    }

    public System.Type GetClassForInterface(System.Type t)
    {
        // Uses the indexer rather than TryGetValue. An unmapped interface throws
        // KeyNotFoundException and a null type throws ArgumentNullException; neither case returns
        // null.
        return TypeMap[t];
    }

    /// <summary>
    /// The cast to T throws InvalidCastException if MapInterface has mapped T to a class that does
    /// not implement it.
    /// </summary>
    public T GetInterfaceImplimentation<T>()
    {
        return (T)GetInterfaceImplimentation(typeof(T));
    }

    public object GetInterfaceImplimentation(System.Type t)
    {
        // Creates a new instance on every call, with no caching, so two requests for the same
        // interface return different objects. Activator needs a public parameterless constructor,
        // which the wrapper classes provide.
        return Activator.CreateInstance(TypeMap[t]);
    }

    /// <summary>
    /// Replaces or adds a mapping that takes effect for all later lookups through any instance. No
    /// relation between the two types is checked here; a mismatch shows up only when the generic
    /// GetInterfaceImplimentation casts the created object.
    /// </summary>
    public void MapInterface(Type interfaceType, Type implimentationType)
    {
        // The existing-key branch assigns through the indexer because calling Add with a key
        // already present would throw ArgumentException.
        if (TypeMap.ContainsKey(interfaceType))
        {
            TypeMap[interfaceType] = implimentationType;
        }
        else
        {
            TypeMap.Add(interfaceType, implimentationType);
        }
    }
}
