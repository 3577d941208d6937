/*
 * Sets the attached UISprite to androidSprite on Awake and again each time the object is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class SpriteBasedOnPlatform : MonoBehaviour
{

	public string androidSprite;
	public string iOS_Sprite;

	void Awake()
	{
		GetComponent<UISprite>().spriteName = androidSprite;
	}

	void OnEnable(){
		GetComponent<UISprite>().spriteName = androidSprite;
	}
}
