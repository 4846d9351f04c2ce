namespace CraftingDead
{
    /// <summary>
    /// Marks the data classes that CStorage writes as JSON.
    /// </summary>
    public interface IJsonSerialized
    {
    }
}
