/*
 * Defines a timed unit task with Begin, Update, Pause, Resume and Abort calls, reporting its
 * TaskStatus and announcing changes through StatusChanged with itself as sender.
 */
namespace Fragment.RescueMobile.AI
{
    public enum TaskStatus
    {
        NotStarted,
        Active,
        Paused,
        Completed,
        Failed,
        Aborted
    }

    public delegate void TaskEventHandler(IUnitTask sender);

    public interface IUnitTask
    {
        event TaskEventHandler StatusChanged;
        
        TaskStatus Status { get; }

        float RemainingTime { get; }

        float TotalTime { get; }

        void Begin();

        void Update();

        void Pause();

        void Resume();

        void Abort();
    }
}
