/*
 * Plays a random fidget clip after a random idle interval, then crossfades back to the Animation
 * component's default clip. Awake registers the fidget clips on the Animation component under
 * their own names. OnEnable resets the timer and turns the script off if there is no Animation
 * component. Update counts the idle time and triggers each fidget.
 */
namespace Fragment {
using UnityEngine;
using Fragment.Utility.Editor;

	public class FidgetAnimations : MonoBehaviour {
		
		[RangeVector( MinValue = 0 )] public Vector2	fidgetIntervalRange = new Vector2(10, 30); // default values if not set
		public float							crossfadeTime = 0.1f;
		public Animation						animationComponent;
		public AnimationClip[]					fidgetAnimations;
		
		float 									_idleTime;
		float									_nextFidgetDelay;
		
		void Awake() {			
			if (animationComponent == null) {
				animationComponent = this.GetComponent<Animation>();
			}
			 
			if (animationComponent != null) {
				foreach (AnimationClip anim in fidgetAnimations) {
					animationComponent.AddClip(anim, anim.name);
				}
			}
		}
		
		void OnEnable() {
			_idleTime = 0;
			_nextFidgetDelay = GetFidgetDelay();
			// Disabling the script here stops Update, which relies on animationComponent.
			enabled = animationComponent != null;
		}

		void Update() {
			_idleTime += Time.deltaTime;
			
			// Time for the animation
			if (_idleTime >= _nextFidgetDelay) {
				// Reset for the next iteration
				_idleTime = 0;
				// Each fidget draws a fresh delay, which with the default range is between 10 and
				// 30 seconds.
				_nextFidgetDelay = GetFidgetDelay();

				// Cache last played animation name
				string	lastLoopAnimationKey = animationComponent.clip.name;
				
				// Play new fidget animation				
				int		animationIndex = UnityEngine.Random.Range(0, fidgetAnimations.Length);
				animationComponent.CrossFade(fidgetAnimations[animationIndex].name, crossfadeTime);
				
				// Crossfade back to last idle animation
				animationComponent.CrossFadeQueued(lastLoopAnimationKey, crossfadeTime);
			}
		}
		
		float GetFidgetDelay() {
			return UnityEngine.Random.Range(fidgetIntervalRange.x, fidgetIntervalRange.y);
		}
	}
}
