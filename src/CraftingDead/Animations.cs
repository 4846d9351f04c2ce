using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Animator trigger hashes shared by NPCs and the hand.
    /// </summary>
    public static class Animations
    {
        public static readonly int Idle = Animator.StringToHash("Idle");
        public static readonly int Walk = Animator.StringToHash("Walk");
        public static readonly int Run = Animator.StringToHash("Run");
        public static readonly int Attack = Animator.StringToHash("Attack");
        public static readonly int Eat = Animator.StringToHash("Eat");
        public static readonly int Swing = Animator.StringToHash("Swing");
    }
}
