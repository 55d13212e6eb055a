/*
 * A visual effect that can be started, paused, resumed and ended.
 */
namespace Fragment.RescueMobile
{
    public interface IEffect
    {
        void Start();

        void Pause();

        void Resume();

        void End();
    }
}
