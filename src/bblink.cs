/*
 * Fades the sprite's opacity upward each frame, wrapping it back toward zero.
 */
using UnityEngine;


public class bblink: MonoBehaviour
{
	void Start()
	{
	}

	void Update()
	{
		gameObject.GetComponent<dfSprite>().Opacity += Time.deltaTime;
		// Subtracts the whole-number part of the opacity, so it starts over instead of growing
		// past 1.
		gameObject.GetComponent<dfSprite>().Opacity -= (int)gameObject.GetComponent<dfSprite>().Opacity;
	}
}
