namespace Survival.Ai.Behaviour.Interfaces
{
    /// <summary>Plays an enemy's hit and death (Mortal calls them).</summary>
    public interface IMortalAnimation
    {
        void GetHit();

        void Die();
    }
}
