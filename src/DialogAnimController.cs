/*
 * Forwards animation events from this object to its parent and the parent's ancestors. The over
 * and param events are renamed to their CallBack messages, and OnAudio passes through unchanged.
 * Missing receivers are ignored.
 */
using UnityEngine;

public class DialogAnimController : MonoBehaviour {


	// Use this for initialization
	void Start () {
		
	}
	
	public void OnAnimationOver() {
		transform.parent.SendMessageUpwards("OnAnimationOverCallBack", SendMessageOptions.DontRequireReceiver);
	}
	public void OnAudio(int i) {
		transform.parent.SendMessageUpwards("OnAudio", i, SendMessageOptions.DontRequireReceiver);
	}
	public void OnAnimationParam(string value) {
		transform.parent.SendMessageUpwards("OnAnimationParamCallBack", value, SendMessageOptions.DontRequireReceiver);
	}
}
