namespace SudokuSolver
{
    /// <summary>
    /// Solving steps applied to the current grid.
    /// </summary>
    public interface ISudokuSolver
    {
        /**
         * Single step calculation method. Tries only resolve
         * unknown cell one step forward.
         **/
        bool SolveStep();
        /**
         * Solves the sudoku. Tries to resolve as many remaining
         * cells as possible.
         **/
        void Solve();

        /**
         * Reset solver state.
         **/
        void Reset();
    }
}
