namespace Survival.Activities
{
    /// <summary>
    /// An activity that lasts while the button is held: Press on pointer down, Release on up, and
    /// NotActual when another activity takes over.
    /// </summary>
    public interface IActivityLerp : IActivity
    {
        /// <summary>Returns the progress of the hold, 0 to 1.</summary>
        float Press();

        void Release();

        bool IsUse();

        void NotActual();
    }
}
