using UnityEngine;
using System.Collections;

public class LightingOverride : MonoBehaviour {
    public Texture RimLighting;

    public ArrayList shaderControllers = new ArrayList();
    
    // Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void AddShaderController(CharacterShaderController shaderController)
    {
        shaderControllers.Add(shaderController);
        // Each controller gets the current RimLighting as soon as it is added.
        shaderController.SetLighting(RimLighting);
    }
}
