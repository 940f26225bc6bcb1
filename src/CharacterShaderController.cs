/*
 * Drives a character's outline through the _OutlineColor and _OutlineWidth shader properties of
 * its renderer's materials. Start gathers the materials, registers with a LightingOverride or the
 * scene's LightingManager, and hides the outline. SetOutline records the wanted state but applies
 * it only while LightingManager.Instance.OutlineVisible is set. HideOutline clears the outline and
 * ShowOutline reapplies the recorded state, and neither changes that state.
 */
using UnityEngine;

public class CharacterShaderController : MonoBehaviour {
	public enum OutlineState {
		None,
		CanTarget,
		IsTarget
	}

	private OutlineState currentOutlineState;

	private Material[] materials;

	/// <summary>
	/// Can-target draws a thin white outline and is-target a thicker red one. None only makes the
	/// color transparent and leaves the width as it was.
	/// </summary>
	private float CanTargetThickness = 0.04f;
	private float IsTargetThickness = 0.07f;
	private Color CanTargetColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	private Color IsTargetColor = new Color(1.0f, 0.0f, 0.0f, 1.0f);

	public LightingOverride lightingOverride;


	// Use this for initialization
	void Start () {

		// A SkinnedMeshRenderer wins over a MeshRenderer. One of the two is required, since
		// materials is used below without a null check.
		if (gameObject.GetComponent<SkinnedMeshRenderer>() != null) {
			SkinnedMeshRenderer	eSkinnedMeshRenderer = gameObject.GetComponent<SkinnedMeshRenderer> ();
			// Reading Renderer.materials gives this renderer its own material instances. This is
			// why OnDestroy destroys them and why outline changes don't reach other objects
			// sharing the material.
			materials = eSkinnedMeshRenderer.materials;
		}
		else if (gameObject.GetComponent<MeshRenderer> () != null) {
			MeshRenderer	eMeshRenderer = gameObject.GetComponent<MeshRenderer> ();
			materials = eMeshRenderer.materials;
		}

		// An assigned lightingOverride takes the registration instead of the global
		// LightingManager.
		if (lightingOverride == null) {
			if (LightingManager.Instance == null) {
				Debug.LogError ("Lighting Manager requested, but there isn't one in the scene.");
			}
			else
				LightingManager.Instance.AddShaderController (this);				
		}
		else
			lightingOverride.AddShaderController(this);

		// Starts hidden with a transparent black outline, whatever state is recorded.
		foreach(Material eachMaterial in materials)
			eachMaterial.SetColor("_OutlineColor", new Color(0.0f, 0.0f, 0.0f, 0.0f));

		
	}

	void OnDestroy()
	{
		foreach(Material eachMaterial in materials)		
			Destroy (eachMaterial);
	}
	
	public void HideOutline()
	{
		foreach(Material eachMaterial in materials)
			eachMaterial.SetColor("_OutlineColor", new Color(0.0f, 0.0f, 0.0f, 0.0f));
	}	
	
	/// <summary>
	/// Reapplies the recorded state, for example after HideOutline, without checking
	/// OutlineVisible.
	/// </summary>
	public void ShowOutline()
	{
		switch (currentOutlineState) 
		{
		case OutlineState.None:
			foreach(Material eachMaterial in materials)			
				eachMaterial.SetColor("_OutlineColor", new Color(0.0f, 0.0f, 0.0f, 0.0f));
			break;
		case OutlineState.CanTarget:		
			foreach(Material eachMaterial in materials)
			{
				eachMaterial.SetFloat("_OutlineWidth", CanTargetThickness);
				eachMaterial.SetColor("_OutlineColor", CanTargetColor);			
			}
			break;
		case OutlineState.IsTarget:
			foreach(Material eachMaterial in materials)
			{
				eachMaterial.SetFloat("_OutlineWidth", IsTargetThickness);
				eachMaterial.SetColor("_OutlineColor", IsTargetColor);
			}
			break;
		}
	}

	public void	SetLighting(Texture tex)
	{
	}

	public void SetOutline(OutlineState state)
	{
		// Repeating the current state does nothing. Before Start gathers materials, or while
		// outlines are hidden globally, only the state is recorded, so a later ShowOutline can
		// apply it. Once materials are set, LightingManager.Instance must exist.
		if (currentOutlineState != state) {
			if (materials != null) {
				if (LightingManager.Instance.OutlineVisible) {
					switch (state) {
					case OutlineState.None:
						foreach (Material eachMaterial in materials)			
							eachMaterial.SetColor ("_OutlineColor", new Color (0.0f, 0.0f, 0.0f, 0.0f));
						break;
					case OutlineState.CanTarget:		
						foreach (Material eachMaterial in materials) {
							eachMaterial.SetFloat ("_OutlineWidth", CanTargetThickness);
							eachMaterial.SetColor ("_OutlineColor", CanTargetColor);			
						}
						break;
					case OutlineState.IsTarget:
						foreach (Material eachMaterial in materials) {
							eachMaterial.SetFloat ("_OutlineWidth", IsTargetThickness);
							eachMaterial.SetColor ("_OutlineColor", IsTargetColor);
						}
						break;
					}
				}
			}
		
			currentOutlineState = state;
		}
	}
		

}
