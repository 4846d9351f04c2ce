using System.Collections.Generic;

namespace CraftingDead
{
    /// <summary>
    /// An immutable pair compared by value, so a set of pairs drops a repeated one.
    /// </summary>
    public class Tuple<T1, T2>
    {
        public T1 Item1 { get; private set; }
        public T2 Item2 { get; private set; }

        public Tuple(T1 pItem1, T2 pItem2)
        {
            this.Item1 = pItem1;
            this.Item2 = pItem2;
        }

        public override bool Equals(object pOther)
        {
            Tuple<T1, T2> other = pOther as Tuple<T1, T2>;
            return other != null && EqualityComparer<T1>.Default.Equals(this.Item1, other.Item1) && EqualityComparer<T2>.Default.Equals(this.Item2, other.Item2);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<T1>.Default.GetHashCode(this.Item1) * 397 ^ EqualityComparer<T2>.Default.GetHashCode(this.Item2);
        }
    }
}
