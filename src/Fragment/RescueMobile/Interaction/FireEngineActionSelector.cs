namespace Fragment.RescueMobile.Interaction
{
	/// <summary>
	/// Manages actions which are associated with fire engines and doesn't
	/// add any actions by default.
	/// </summary>
	public class FireEngineActionSelector : ActionSelector
	{
		protected override void InitActions()
		{
			// Fire engines carry no actions, so their trigger collider stays disabled.
			ClearActions();
		}
	}
}
