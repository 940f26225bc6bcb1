/*
 * Lets code that only holds an ITransform read and write Unity transform values. Each method casts
 * the object to MonoBehaviour and uses its transform, so every implementer must be a
 * MonoBehaviour.
 */
using UnityEngine;

public static class ITransformExtensionMethods
{
    //
    // ExtensionMethods for ITransform
    //
	public static Vector3 GetPosition(this ITransform @this)
	{
		// Unlike the other methods here, this one returns Vector3.zero for a null target without
		// logging.
		if (@this.IsNull())
		{
			return Vector3.zero;
		}
		return ((MonoBehaviour)@this).transform.position;
	}
	
	public static void SetPosition(this ITransform @this, Vector3 rhs)
	{
		if (@this.IsNull())
		{
			Debug.LogError("@this is null");			
			return;
		}
		((MonoBehaviour)@this).transform.position = rhs;
	}

    public static Quaternion GetRotation(this ITransform @this)
    {
        if (@this.IsNull())
        {
            Debug.LogError("@this is null");
            // For a null target this returns an all-zero quaternion, not Quaternion.identity.
            return new Quaternion (0,0,0,0);
        }
        return ((MonoBehaviour)@this).transform.rotation;
    }

    public static void SetRotation(this ITransform @this, Quaternion value)
    {
        if (@this.IsNull())
        {
            Debug.LogError("@this is null");
            return;
        }
        ((MonoBehaviour)@this).transform.rotation = value;
    }


    public static Vector3 GetLossyScale(this ITransform @this)
    {
        if (@this.IsNull())
        {
            Debug.LogError("@this is null");
            return Vector3.zero;
        }

        return ((MonoBehaviour)@this).transform.lossyScale;
    }
}
