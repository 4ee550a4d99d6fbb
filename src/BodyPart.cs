/*
 * Holds the sprite renderers for a character's face, hair, clothes and accessories. Awake gathers
 * most of them into parts, which CheckSameSprite scans. UpdateEarringsZ sets the two earrings'
 * depth from the hair index stored in GameManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class BodyPart : MonoBehaviour  {
	public Renderer otherHair;
	public SpriteRenderer photobooth;
	public SpriteRenderer diyPhotobooth;
	public SpriteRenderer diyStick;
	public SpriteRenderer blush;
	public SpriteRenderer eyeliner;
	public SpriteRenderer earringL;
	public SpriteRenderer earringR;
	public SpriteRenderer browL;
	public SpriteRenderer browR;
	public SpriteRenderer eyeShadow;
	public SpriteRenderer eyeshadow_c;
	public SpriteRenderer hair;
	public SpriteRenderer hair_back;
	public SpriteRenderer headwear;
	public SpriteRenderer necklace;
	public SpriteRenderer mouth_top_1;
	public SpriteRenderer mouth_top_2;
	public SpriteRenderer mouth_bottom_1;
	public SpriteRenderer mouth_bottom_2;
	public SpriteRenderer clothTop;
	public SpriteRenderer clothArmL;
	public SpriteRenderer clothArmR;
	public SpriteRenderer shoeL;
	public SpriteRenderer shoeR;
	public SpriteRenderer clothBottom;
	public SpriteRenderer clothLegL;
	public SpriteRenderer clothLegR;
	public SpriteRenderer clothForeLegL;
	public SpriteRenderer clothForeLegR;
	public SpriteRenderer clothBelow;
	public SpriteRenderer handwear;
	public SpriteRenderer eyelash;

	public ParticleSystem handwearParticle;
	public ParticleSystem propParticle;

	[HideInInspector]
	public List<SpriteRenderer> parts = new List<SpriteRenderer>();
	/// <summary>
	/// The list leaves out hair, otherHair and both particle systems, so CheckSameSprite never
	/// looks at them.
	/// </summary>
	void Awake() {
		parts.Add(eyelash);
		parts.Add(blush);
		parts.Add(eyeliner);
		parts.Add(earringL);
		parts.Add(earringR);
		parts.Add(browL);
		parts.Add(browR);
		parts.Add(photobooth);
		parts.Add(diyPhotobooth);
		parts.Add(diyStick);
		parts.Add(eyeShadow);
		parts.Add(eyeshadow_c);
		parts.Add(hair_back);
		parts.Add(headwear);
		parts.Add(necklace);
		parts.Add(mouth_top_1);
		parts.Add(mouth_top_2);
		parts.Add(mouth_bottom_1);
		parts.Add(mouth_bottom_2);
		parts.Add(clothTop);
		parts.Add(clothArmL);
		parts.Add(clothArmR);
		parts.Add(shoeL);
		parts.Add(shoeR);
		parts.Add(clothBottom);
		parts.Add(clothBelow);
		parts.Add(clothLegL);
		parts.Add(clothLegR);
		parts.Add(clothForeLegL);
		parts.Add(clothForeLegR);
		parts.Add(handwear);
	}
	/// <summary>
	/// 耳环左右调整，在设置好耳朵后，将L朝前或将R朝后
	/// </summary>
	public void UpdateEarringsZ() {
		// The left earring starts at a fixed small negative z, separating its depth from the right
		// earring's.
		earringL.transform.localPosition = new Vector3(earringL.transform.localPosition.x
													, earringL.transform.localPosition.y
													, -0.0001f);
		// For these hair indices the left earring takes the right earring's z instead. The match
		// is a string comparison, so "5" matches but "05" does not.
		var arr = new string[]{"3", "5", "6", "9", "11", "12", "14", "16", "17", "21", "23", "24"};
		for(int i = 0; i < arr.Length; i++) {
			if(GameManager.Instance.hairIndex.Equals(arr[i])) {
				var pos = earringL.transform.localPosition;
				pos.z = earringR.transform.localPosition.z;
				earringL.transform.localPosition = pos;
				break;
			}
		}
	}
	// 检测一样的图片不反复更换贴图提高性能
	public bool CheckSameSprite(Sprite sprite) {
		// Returns true when any collected part already shows a sprite with the same name. Matching
		// is by name, not by reference, so two different sprites with equal names count as the
		// same. Parts without a sprite are skipped.
		var c = parts.Count;
		for(int i = 0; i < c; i++) {
			var part = parts[i];
			if(part.sprite && part.sprite.name == sprite.name)
				return true;
		}
		return false;
	}
}
