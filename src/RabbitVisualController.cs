/*
 * Plays an entrance effect for a rabbit: the object starts at five times its scale and fully
 * transparent, then a coroutine shrinks it back to its size and fades the child SpriteRenderer in
 * over half a second.
 */
using UnityEngine;
using System.Collections;

public class RabbitVisualController : MonoBehaviour 
{
	public void StartingAnimation()
	{
		Vector3 startSize= gameObject.transform.localScale;
		gameObject.transform.localScale = startSize * 5; //the biggest value on which local size will be multiplied
		Color tmp =  gameObject.GetComponentInChildren<SpriteRenderer> ().color;
		tmp.a = 0.0f; 
		gameObject.GetComponentInChildren<SpriteRenderer> ().color = tmp;
		StartCoroutine (ZoomInCoroutine(startSize, 0.5f));
	}

	IEnumerator ZoomInCoroutine(Vector3 startSize, float animationLength)
	{
		Color tmp = gameObject.GetComponentInChildren<SpriteRenderer> ().color;
		float time = 0;
		// Shrink per second; a scale of 1 blown up to 5 and shrunk over 0.5 s gives 8 per second.
		Vector3 step = (gameObject.transform.localScale - startSize)/animationLength;
		 
		// Over 0.5 s, alpha rises by 2 per second, so it reaches 1 as the scale reaches its start
		// size.
		float alphaStep = 1 / animationLength;

		while(time < animationLength)
		{
			time += Time.deltaTime;
			// Only x is checked: once the next step would reach or pass the start size, scale and
			// alpha snap to their final values and the loop stops.
			if((gameObject.transform.localScale - (step*Time.deltaTime)).x > startSize.x)
			{
				gameObject.transform.localScale -= step* Time.deltaTime;
				tmp.a += alphaStep * Time.deltaTime;
				gameObject.GetComponentInChildren<SpriteRenderer> ().color = tmp;
			}
			else
			{
			    gameObject.transform.localScale = startSize;
			    tmp.a = 1;
			    gameObject.GetComponentInChildren<SpriteRenderer> ().color = tmp;
			    break;
			}
			yield return null;
		}
	}

}
