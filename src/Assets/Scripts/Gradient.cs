/*
 * Fades a sprite in as an alpha gradient spreading from the bottom-left pixel. Start fills a new
 * 2048-square texture once, then Update lengthens the gradient and rebuilds the texture each frame
 * until gradientLength reaches 1. Colors come from baseTexture, and only alpha is computed.
 */
using UnityEngine;

public class Gradient : MonoBehaviour 
{
	private SpriteRenderer sr;
	public Texture2D baseTexture;
	private Texture2D newTexture;
	
	private float gradientLength;
	private int gradientProgress;
	
	private float distanceFromOrigin;
	private float distanceFromOriginSqr;
	private int width = 2048;
	private int height = 2048;
	private Vector2 origin;
	private float threshold = 10f;
	
	private bool firstUpdate = true;
	
	void Start () 
	{
		sr = GetComponent<SpriteRenderer>();
		newTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);
		
		origin = new Vector2(0, 0);
		
		
		UpdateTexture();
		
		firstUpdate = false;
	}
	
	void Update () 
	{
		if(gradientLength < 1) 
		{
			// Uses Time.deltaTime to increase the length 0.5 unit per second
			gradientLength += 0.5f * Time.deltaTime;
			UpdateTexture();
		}
	}
	
	void UpdateTexture() 
	{
		for(int y = 0; y < height; y++) 
		{
			for(int x = 0; x < width; x++) 
			{
				Color orig = baseTexture.GetPixel(x, y);
				Color currentCol = newTexture.GetPixel(x, y);
				
				// After the first pass, pixels that are already fully opaque keep their value.
				if(!firstUpdate && currentCol.a == 1)
					continue;
				
				distanceFromOrigin = Vector2.Distance(origin, new Vector2(x, y));
				
				// Alpha falls as distance grows as a fraction of width. For example,
				// gradientLength 0.5 at distance 1024 gives (0.7 - 0.5) * 10 = 2.
				float color_A = (gradientLength * 1.4f - distanceFromOrigin/width) * threshold;
				
				if(color_A == 1) //This is performance optimizer cuz no need to set anything to 1
					continue;
				
				newTexture.SetPixel(x, y, new Color(orig.r, orig.g, orig.b, color_A));
			}
		}
		
		newTexture.Apply();
		// A new sprite is built on each call so the renderer shows the edited pixels, with the
		// pivot at the centre.
		sr.sprite = Sprite.Create(newTexture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
	}
	
}
