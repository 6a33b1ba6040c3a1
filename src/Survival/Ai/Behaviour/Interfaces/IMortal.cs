namespace Survival.Ai.Behaviour.Interfaces
{
    /// <summary>Something that takes damage and dies (Mortal).</summary>
    public interface IMortal
    {
        /// <summary>Returns true on the hit that kills.</summary>
        bool Damage(float damage);

        /// <summary>Removes what is left after death.</summary>
        void Clear();
    }
}
