/*
 * Gives a victim a random model and animation through its AnimatedCarriedObject. While the victim
 * is not standing, Start spawns a model, registers the idle clips on its Animation component and
 * plays one at random. StandUp marks the victim as standing, spawns a model and plays a random
 * standing clip. PlayNextRandomClip then keeps cross-fading to another random standing clip each
 * time the last one's length elapses, until Disable cancels the pending call.
 */
namespace Fragment.RescueMobile
{
	using UnityEngine;
	using Fragment.Utility;
	
	using RescueMobile.CarrySystem;
	
	public class VictimRandomIdleAnimations : MonoBehaviour
	{
		public GameObject[] victimModels;
		public AnimationClip[] victimIdleClips;
		
		private AnimatedCarriedObject	carriedAnimator;
		
		void Start ()
		{
			carriedAnimator = GetComponent<AnimatedCarriedObject>();
			
			if (carriedAnimator != null && !victimIsStanding)
			{
				InitializeModel();
				
				foreach (AnimationClip clip in victimIdleClips)
				{
					carriedAnimator.TargetAnimationComponent.AddClip(clip, clip.name);
				}
				
				// Random.Range with ints leaves out the upper bound, so with 3 clips the index is
				// 0, 1 or 2.
				int randomClip = Random.Range(0, victimIdleClips.Length);
				carriedAnimator.TargetAnimationComponent.Play(victimIdleClips[randomClip].name);
			}
		}
		
		void InitializeModel ()
		{
			int randomModel = Random.Range(0, victimModels.Length);
			GameObject model = Instantiate(victimModels[randomModel]) as GameObject;
			
			model.transform.parent = transform;
			model.transform.localPosition = Vector3.zero;
			model.transform.localRotation = Quaternion.identity;
			model.transform.localScale = new Vector3(2, 2, 2);
			model.GetComponentInChildren<SkinnedMeshRenderer>().gameObject.layer = (int)Layer.Victim;
			
			// Later AddClip and Play calls go to this model's Animation component, so this must
			// run before them.
			carriedAnimator.TargetAnimationComponent = model.animation;
		}
		
		public void StandUp ()
		{
			victimIsStanding = true;
			VictimObject victim = GetComponent<VictimObject>();
			if (victim != null)
				victim.isStanding = victimIsStanding;
			
			if (carriedAnimator == null)
				carriedAnimator = GetComponent<AnimatedCarriedObject>();
			
			if (carriedAnimator != null)
			{
				InitializeModel();			
				
				foreach (AnimationClip clip in victimStandingClips)
				{
					carriedAnimator.TargetAnimationComponent.AddClip(clip, clip.name);
				}
				
				int randomClip = Random.Range(0, victimStandingClips.Length);
				carriedAnimator.TargetAnimationComponent.Play(victimStandingClips[randomClip].name);
				
				// Invoke's delay is in seconds, so the next clip starts once this one has played
				// through.
				Invoke("PlayNextRandomClip", victimStandingClips[randomClip].length);
			}
		}
		
		public AnimationClip[] victimStandingClips;
		private bool victimIsStanding = false;
		
		void PlayNextRandomClip ()
		{
			int randomClip = Random.Range(0, victimStandingClips.Length);
			carriedAnimator.TargetAnimationComponent.CrossFade(victimStandingClips[randomClip].name);
			Invoke("PlayNextRandomClip", victimStandingClips[randomClip].length);
		}
		
		internal void Disable ()
		{
			CancelInvoke("PlayNextRandomClip");
		}
	}
}
