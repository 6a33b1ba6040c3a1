using System;

namespace DefaultNamespace.Survival.Ai.Enemy
{
    /// <summary>
    /// One kind of enemy: how it moves, fights and dies, and the drop container (Loot) its body
    /// becomes.
    /// </summary>
    [Serializable]
    public class EnemyModel
    {
        public string Uid;
        public string Icon;
        public float Speed;
        public float Reaction;
        public float Health;
        public float AttackSpeed;
        public float MinDamage;
        public float MaxDamage;
        public float AttackRange;
        public string Loot;
    }
}
