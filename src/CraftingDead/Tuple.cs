namespace CraftingDead
{
    /// <summary>
    /// The pair compared by value, here where CGenerateTrees sees it without System (whose Random
    /// would clash with Unity's).
    /// </summary>
    public class Tuple<T1, T2> : System.Tuple<T1, T2>
    {
        public Tuple(T1 pItem1, T2 pItem2) : base(pItem1, pItem2)
        {
        }
    }
}
