/*
 * Runs a repeated material pass over a render texture: arrow keys set a step direction, and at
 * most every 0.1 seconds the position moves 10 pixels, goes to the material, and the material is
 * applied through a scratch buffer. Then the bottom-left pixel's red channel is read back and
 * logged when it changes.
 */
using UnityEngine;

public class GreenGearRunner : MonoBehaviour
{
	private int x=512, y=512;
	private int dx,dy;
	public Material _material;
	public RenderTexture _texture;
	
	private float _lastUpdateTime;
	
	
	private RenderTexture _buffer;
	public Texture _initialTexture;
	
	int prevB = -1;
	
	
	// Use this for initialization
	void Start () {
		Graphics.Blit(_initialTexture, _texture);
		// The buffer matches the texture's size, depth and format so UpdateTexture can copy
		// between them in both directions.
		_buffer = new RenderTexture(_texture.width,_texture.height, _texture.depth,_texture.format);
		_material.SetInt("x",_texture.width /2);
		_material.SetInt("y",_texture.height /2);
	}

	private void UpdateTexture()
	{
		// Renders into a separate buffer because the material reads _texture as its source, then
		// copies the result back.
		Graphics.Blit(_texture,_buffer, _material);
		Graphics.Blit(_buffer, _texture);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.UpArrow))
		{
			dx = 0;
			dy = -1;
		}
		if (Input.GetKeyDown(KeyCode.DownArrow))
		{
			dx = 0;
			dy = 1;
		}
		if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			dx =1;
			dy = 0;
		}
		if (Input.GetKeyDown(KeyCode.RightArrow))
		{
			dx = -1;
			dy = 0;
		}
		
		//throttle this down
		if (Time.time < _lastUpdateTime + 0.1f)
		{
			return;
		}
		_lastUpdateTime = Time.time;
	
		x+=dx*10;
		y+=dy*10;
		_material.SetInt("x",x);
		_material.SetInt("y",y);
		
		// Wraps the position into the texture, e.g. y = -10 on a 512-high texture becomes 502; the
		// wrapped value reaches the material on the next step.
		if (y < 0f)
			y+=_texture.height;
		if (y>_texture.height)
			y-=_texture.height;
		if (x<0)
			x+=_texture.width;
		if (x>_texture.width)
			x-=_texture.width;
		
		
		UpdateTexture();
		

		// capture value of render pixel
		RenderTexture.active = _texture; //Set the current RenderTexture to the desired RenderTexture
		Texture2D tex = new Texture2D(1, 1, TextureFormat.RGBA32, false);
		tex.ReadPixels(new Rect(0f, 0f, 1f, 1f), 0, 0); // Put the RenderTexture contents into a Texture2D
		tex.Apply();
		
		RenderTexture.active = null;
      
		// The cast truncates the 0 to 1 red value, so ro is 1 only at full red and 0 otherwise.
		int ro = (int)tex.GetPixel(0,0).r;
		// Destroys the 1x1 texture made on each step so they do not pile up.
		Destroy(tex);
	    
		if (ro != prevB)
		{
			Debug.Log(ro);
		}
		
		prevB = ro;       
 
 
		
	}    
}
