namespace CraftingDead
{
    using System.Collections.Generic;

    /// <summary>
    /// The saved worlds, a button each, laid out as the editors' load list.
    /// </summary>
    public class CUILoadGameMenu : CUILoadWorldPoiMenu
    {
        protected override List<string> GetNames()
        {
            return CStorage.GetSavedWorlds();
        }
    }
}
