/*
 * Swaps the character's face sprite between normal, fun and sad. SadByTime shows the sad face for
 * a time, then a coroutine switches to the target sprite. Sad makes sad the lasting face, Normal
 * shows the normal face, and Fun shows the fun face with normal as the target.
 */
using System.Collections; 
using UnityEngine; 

public class PlayerInfo : MonoBehaviour 
{
	public Sprite normalFace;
	public Sprite funFace;
	public Sprite sadFace;
	public GameObject gunHolder;
	public SpriteRenderer face;
	private float time;
	private Sprite targetSprite;
	private Sprite currentFace;

	public void Fun()
	{
		targetSprite = normalFace;
		currentFace = funFace;
		face.sprite = funFace;
	}

	public void SadByTime(float time)
	{
		targetSprite = normalFace;
		currentFace = sadFace;
		face.sprite = sadFace;

		// A running countdown only gets its time reset, so a second coroutine is never started.
		if (this.time > 0)
		{
			this.time = time;
		}
		else 
		{ 
			this.time = time;
			StartCoroutine(RestoreFace());
		}
	}

	private IEnumerator RestoreFace()
	{
		while (time > 0)
		{
			time-=0.1f;
			face.sprite = currentFace;
			yield return new WaitForSeconds(0.1f);
		}

		face.sprite = targetSprite;
	}

	public void Sad()
	{
		targetSprite = sadFace;
		currentFace = sadFace;
		time = 0;
		face.sprite = sadFace;
	}

	public void Normal()
	{
		currentFace = normalFace;
		face.sprite = normalFace;
	}
}
