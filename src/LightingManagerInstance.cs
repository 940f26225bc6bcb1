/*
 * A Unity component that publishes itself as the shared LightingManager instance and holds outline
 * and rim-lighting settings set in the Inspector.
 */
using UnityEngine;

public class LightingManagerInstance : MonoBehaviour {

    public enum OutlineController
    {
        Hero,
        Turret
    }

    public OutlineController currentController;

    public Texture RimLighting;
    public bool OutlineVisible;

    private void Awake()
    {
        // Set during Awake, so whichever instance wakes last is the one other code reaches.
        LightingManager.Instance = this;
    }

	// Use this for initialization
	void Start () {
	
	}

    public void AddShaderController(CharacterShaderController shaderController)
    {
    }

    public void DistributeLighting(){
        
    }

    public void HideAllOutlines()
    {
    }

    public void ShowAllOutlines()
    {
    }

    public void WipeAllOutlines()
    {
       
    }
}
