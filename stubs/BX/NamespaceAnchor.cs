// Stand-in for the BX SDK's own namespace, which the game names only in a using (GuiEndGame.cs).

namespace BX
{
    /// <summary>
    /// Holds no members. A namespace with no types is not written into the compiled stubs, so
    /// this type keeps `using BX;` resolvable from the game's project.
    /// </summary>
    public static class NamespaceAnchor
    {
    }
}
