using Survival.Windows;

namespace Survival.Activities
{
    /// <summary>
    /// Something the action button can do. The actual activity with the highest Priority is the
    /// current one; its Icon is shown on the button and a press calls Act.
    /// </summary>
    public interface IActivity
    {
        string Icon { get; }

        int Priority { get; }

        /// <summary>Whether the activity can act now on the given screen.</summary>
        bool IsActual(ScreenState state);

        void Act();

        /// <summary>Whether the activity has a target right now (an aimed object or enemy).</summary>
        bool Check();
    }
}
