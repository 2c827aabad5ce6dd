/*
 * Plays frame-by-frame sprite animation on an Image. OnEnable caches the Image and, when
 * autorunAttachedAnim is set, loops defaultSprites. PlayAnim shows each sprite for 1/speed
 * seconds. The callback overload runs PlayAnim as a child coroutine and calls back when it ends.
 * While paused is set, the current frame stays and the flag is checked again every 0.1 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpriteAnim : MonoBehaviour {
	public bool autorunAttachedAnim;
	public bool paused;
	public List<Sprite> defaultSprites;
	public float defaultSpeed = 10.0f;
	Coroutine playAnimCBChild;

	Image image;

	void OnEnable () {
		image = GetComponent<Image>();
		if (autorunAttachedAnim && defaultSprites != null) {
			StartCoroutine(PlayAnim(defaultSprites, defaultSpeed, true));
		}
	}
		
	/// <summary>
	/// At speed 60 each frame shows for 1/60 s. A speed of -10 plays the list backwards at 10
	/// frames per second. A speed of 0 makes the frame time infinite.
	/// </summary>
	public IEnumerator PlayAnim (
		List<Sprite> animSprites, 
		float speed=60.0f,
		bool looping=false)
	{
		//Allow option to play in reverse if speed is negative
		if (speed < 0.0f) {
			var spriteReverse = new List<Sprite>();
			for (int i = animSprites.Count - 1; i >= 0; i--) {
				spriteReverse.Add(animSprites[i]);
			}
			animSprites = spriteReverse;
			speed = -speed;
		}

		float frameTime = 1.0f / speed;

		if (animSprites != null) {
			for (int i = 0; i < animSprites.Count; i++) {
				while (paused) {yield return new WaitForSeconds(0.1f);}
				// Ends quietly if the component, its object or the Image was destroyed between
				// frames.
				if (this == null || gameObject == null || image == null) {yield break;}
				image.sprite = animSprites[i];
				yield return new WaitForSeconds(frameTime);
				if (looping && i == animSprites.Count - 1) {
					// Setting i to -1 lets the loop's increment restart at the first sprite.
					i = -1;
				}
            }
		}
	}
		
	public IEnumerator PlayAnim (
		List<Sprite> animSprites,
		System.Action callback,
		float speed=60.0f, 
		bool looping=false)
	{
		if (looping) {
			Debug.LogWarning("Callback requested in a looping anim - Callback will never be called");
		}
					
		// Kept in a field so that ForceStopCBChildAnim can stop the child coroutine.
		playAnimCBChild = StartCoroutine(PlayAnim(animSprites, speed, looping));
     	yield return playAnimCBChild;

		// Runs only after the child coroutine completes, so with looping it is never reached.
		callback();
	}

	public void ForceStopCBChildAnim () {
		if (playAnimCBChild != null) {
			StopCoroutine(playAnimCBChild);
		}
	}
}
