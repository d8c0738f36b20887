// Stand-in for the PathologicalGames (PoolManager) namespace, which the game names only in a
// using (GuiEndGame.cs).

namespace PathologicalGames
{
    /// <summary>
    /// Holds no members. A namespace with no types is not written into the compiled stubs, so
    /// this type keeps `using PathologicalGames;` resolvable from the game's project.
    /// </summary>
    public static class NamespaceAnchor
    {
    }
}
