/*
 * Breaks sprites into flying fragments. Each renderer's sprite rectangle is cut into random
 * pieces, each piece becomes a new child sprite with the original color and material, and the
 * original renderer is hidden. Every fragment gets a random horizontal speed, an upward speed and
 * a spin, and Update moves it under gravity each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteBroken : MonoBehaviour 
{	
	private List<GameObject> Particles = new List<GameObject>();
	/// <summary>
	/// One entry per fragment, index-aligned with Particles: horizontal speed, vertical speed, and
	/// degrees of rotation per frame.
	/// </summary>
	private List<float[]> ParticlesParams  = new List<float[]>();
    
	void Start () 
	{		
	}
	
	void CreateParticle(float maxSpeed, float minSpeed, SpriteRenderer render)
	{
		Texture2D texture = render.sprite.texture;
		Rect rect = render.sprite.rect;
		float maxSize = Mathf.Max(render.bounds.size.x, render.bounds.size.y);
        // Pieces per side grow with the larger world size: below 0.3 gives 2, below 0.6 gives 3,
        // below 1.8 gives 5, and above that one per half unit, so 3.0 gives 6.
        int count = (int)(maxSize < 0.3f ? 2 : (maxSize < 0.6f ? 3 : (maxSize < 1.8f ? 5 : maxSize / 0.5f)));

		// The minimum piece size is the rectangle divided by count, so at most count pieces fit
		// along each side.
		List<Rect> rectList = Split(rect, new Vector2(rect.width / count, rect.height / count));

		foreach (var element in rectList) 
		{
			// Pieces that reach outside the texture are skipped rather than passed to
			// Sprite.Create.
			if(element.xMin >= 0 && element.width + element.xMin <= texture.width && 
				element.yMin >= 0 && element.height + element.yMin <= texture.height)
            {
				Sprite sprite = Sprite.Create(texture, element, new Vector2(0.5f, 0.5f), render.sprite.pixelsPerUnit);
                GameObject obj = new GameObject();
                obj.name = this.gameObject.name + "_";
                obj.transform.position = transform.position;
                obj.transform.SetParent(this.transform);
                // Using the renderer's world scale keeps the fragments the same on-screen size as
                // the original.
                obj.transform.localScale = render.gameObject.transform.lossyScale;
                SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
                sr.sprite = sprite;
                sr.color = render.color;
				sr.sharedMaterial = render.material;
				Particles.Add(obj);
				// Vertical speed is drawn between minSpeed and maxSpeed; spin is a whole number
				// from 1 to 19.
				ParticlesParams.Add(new float[] {Random.Range(-maxSpeed, maxSpeed), Random.Range(minSpeed, maxSpeed), Random.Range(1, 20)});		
			}		
		}
		render.enabled = false;		
	}
	
	public void CreateParticle(float maxSpeed, float minSpeed, SpriteRenderer[] renders)
	{
	    foreach(SpriteRenderer render in renders)
		{
			CreateParticle(maxSpeed, minSpeed, render);
		}
	}
	
	void Update () 
	{
		for(int i = 0; i < Particles.Count; i++)
		{
			Particles[i].transform.Rotate(transform.forward, ParticlesParams[i][2]);
			Particles[i].transform.position += Time.deltaTime * new Vector3(ParticlesParams[i][0], ParticlesParams[i][1]);
			ParticlesParams[i][1] -= 9.81f * Time.deltaTime;//gravity = 9.81
		}
	}
	
	#region rect
	
	/// <summary>
	/// Splits recursively until no piece can be split again and returns those pieces; a rectangle
	/// that cannot be split comes back alone.
	/// </summary>
	public static List<Rect> Split(Rect aSource, Vector2 aMinSize)
    {
        List<Rect> result = new List<Rect>();
        List<Rect> splitted = SplitOnce(aSource, aMinSize);
        if (splitted != null)
        {
            foreach (var element in splitted)
                result.AddRange(Split(element, aMinSize));
        }
        else
            result.Add(aSource);
        return result;
    }

    static List<Rect> SplitOnce(Rect aSource, Vector2 aMinSize)
    {
        float ratio = (aMinSize.x / aMinSize.y);
        // The cut goes across whichever side is longer relative to the minimum size's aspect, so
        // pieces stay close to that shape.
        if (aSource.width > aSource.height * ratio)
        {
            if (aSource.width >= aMinSize.x * 2)
            {
                float minSpace = aSource.width - aMinSize.x * 2;
                // The cut lies at least aMinSize.x from either edge, so both halves are at least
                // the minimum width; for example, a width of 10 with a minimum of 3 puts the cut
                // between 3 and 7.
                float randomSplitter = Random.Range(0f, minSpace) + aMinSize.x;
                Rect result1 = aSource;
                Rect result2 = aSource;
                result1.xMax -= randomSplitter;
                result2.xMin = result1.xMax;
                return new List<Rect> { result1, result2 };
            }
            else
                return null;
        }
        else
        {
            if (aSource.height >= aMinSize.y * 2)
            {
                float minSpace = aSource.height - aMinSize.y * 2;
                float randomSplitter = Random.Range(0f, minSpace) + aMinSize.y;
                Rect result1 = aSource;
                Rect result2 = aSource;
                result1.yMax -= randomSplitter;
                result2.yMin = result1.yMax;
                return new List<Rect> { result1, result2 };
            }
            else
                return null;
        }
    }

    #endregion
}
