// Stand-in for the game's LightingManager, which the first commit lacks: CharacterShaderController and LightingManagerInstance use its static Instance.
/// <summary>
/// Holds the scene's lighting component; LightingManagerInstance sets it in Awake.
/// </summary>
public static class LightingManager
{
	public static LightingManagerInstance Instance;
}
