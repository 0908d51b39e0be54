namespace SudokuSolver
{
    /// <summary>
    /// Source of new games for the grid.
    /// </summary>
    public interface ISudokuLoader
    {
        // perform load game action
        void LoadGame();
        // can perform loading of game
        bool CanLoad();
        // perform game generate action
        void GenerateGame();
        // can perform generating of game
        bool CanGenerate();
        // reset setting
        void Reset();
    }
}
