/*
 * On Awake, builds a sprite covering the whole assigned texture, pivoted at its bottom-left
 * corner; SetSprite only stores the texture for that step.
 */
using UnityEngine;

public class SpriteLinkControl : MonoBehaviour {


	public Texture2D SelfTexture;
	// Use this for initialization
	void Awake () {

		if(SelfTexture)
		{
			this.GetComponent<SpriteRenderer>().sprite = Sprite.Create(SelfTexture, new Rect(Vector2.zero, new Vector2(SelfTexture.width, SelfTexture.height)), Vector2.zero);
		}
	}


	public void SetSprite(Texture2D texture)
	{
		SelfTexture = texture;
	}
	

}
