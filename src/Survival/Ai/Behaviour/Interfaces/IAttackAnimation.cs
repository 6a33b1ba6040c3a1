namespace Survival.Ai.Behaviour.Interfaces
{
    /// <summary>Plays an enemy's attack (Attacker calls it on each swing).</summary>
    public interface IAttackAnimation
    {
        void Attack();
    }
}
