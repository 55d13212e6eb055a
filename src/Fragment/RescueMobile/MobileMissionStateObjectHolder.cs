/*
 * Extends the base holder setup: after the base initialization, registers tool, unit selection,
 * victim, drag-and-drop and mission status managers.
 */
namespace Fragment.RescueMobile
{
	public class MobileMissionStateObjectHolder : MissionStateObjectHolder
	{
		protected override void InitObjectHolder ()
		{
			base.InitObjectHolder();
			
			AddManager(new ToolManager());
			AddManager(new UnitSelectionController());
			AddManager(new VictimManager());
			AddManager(new Fragment.Mobile.Input.DragAndDropManager());
			AddManager(MonoSingleton<MissionStatusManager>.Instance);
		}
	}
}
