/*
 * Supplies the fireman's full action set whenever Performer is assigned, because the base setter
 * calls InitActions.
 */
namespace Fragment.RescueMobile.Interaction
{
	/// <summary>
	/// Manages all actions available for firemen.
	/// </summary>
	public class FiremanActionSelector : ActionSelector
	{
		protected override void InitActions()
		{
			// Clearing first unhooks the previous actions' status handlers, so reassigning
			// Performer replaces the set rather than duplicating it. AddAction may select
			// auto-perform actions as they are added.
			ClearActions();
			AddAction(new Extinguish(Performer));
			AddAction(new Interaction.PickUpVictim(Performer));
			AddAction(new Interaction.TakeHose(Performer));
			AddAction(new Interaction.RemoveHose(Performer));
			AddAction(new Interaction.RescueVictim(Performer));
			AddAction(new Interaction.BreakObstriction(Performer));
			AddAction(new Interaction.ConnectRefillHoseToHydrant(Performer));
			AddAction(new Interaction.ConnectRefillHoseToFiretruck(Performer));
			AddAction(new Interaction.EnterVehicle(Performer));
			AddAction(new Interaction.SolveDependency(Performer));
			AddAction(new Interaction.OpenPowerUp(Performer));
			AddAction(new Interaction.DropVictim(Performer));
		}
	}
}
