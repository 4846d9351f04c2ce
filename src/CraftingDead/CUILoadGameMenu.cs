namespace CraftingDead
{
    using System.Collections.Generic;

    /// <summary>
    /// The saved games, a button each, laid out as the editors' load list; the maps stay in the
    /// map editor's list.
    /// </summary>
    public class CUILoadGameMenu : CUILoadWorldPoiMenu
    {
        protected override List<string> GetNames()
        {
            return CStorage.GetSavedWorlds().FindAll(pName => CStorage.WorldExistOnDisk(pName));
        }
    }
}
