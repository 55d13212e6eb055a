namespace Fragment.RescueMobile.CarrySystem
{
	using UnityEngine;
	
	/// <summary>
	/// Carry animations.
	/// </summary>
	[RequireComponent(typeof(CarriedObject))]
	public class CarryAnimations : MonoBehaviour
	{
		/// <summary>
		/// Gets or sets the idle animation.
		/// </summary>
		/// <value>
		/// The idle animation.
		/// </value>
		public AnimationClip idleAnimation;
		/// <summary>
		/// Gets or sets the move animation.
		/// </summary>
		/// <value>
		/// The move animation.
		/// </value>
		public AnimationClip moveAnimation;
	}
}
