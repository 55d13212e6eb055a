/*
 * Level selection screen with no GUI sub-states; its scene objects are always destroyed when it is
 * left.
 */
namespace Fragment.Mobile
{
    public class LevelSelectionState : GameState
    {
        protected override void InitState()
        {
            SetType(Type.LevelSelection);
        }

        protected override void InitSubstates()
        {
        }

        public override bool KeepInMemory
        {
            get { return false; }
        }
    }
}
