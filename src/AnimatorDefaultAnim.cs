/*
 * Plays the named state on the first Animator found on this object or its children, when both
 * exist.
 */
using UnityEngine;

public class AnimatorDefaultAnim : MonoBehaviour {
	public string defaultAnim;
	// Use this for initialization
	void Start () {
		var animator = GetComponentInChildren<Animator>();
		if(animator && !string.IsNullOrEmpty(defaultAnim))
			animator.Play(defaultAnim);
	}
}
