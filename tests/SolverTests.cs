/*
 * Types puzzles into the shared window, clicks Step, Solve or Reset, and checks values, candidate
 * text, cell colors, message boxes and the solver's log file. Puzzle and Solution agree on every
 * given digit, so each cell the solver fills can be checked against Solution one by one.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace SudokuSolver.Tests
{
    /// <summary>
    /// Typing a puzzle into the main window and working on it with Step, Solve and Reset.
    /// </summary>
    [Collection("grid")]
    public class SolverTests
    {
        private const string Puzzle = ".......19...32.5..57...92.6.27......64.28......1.63..77..8.5..41.....7.2.9..72...";
        private const string Solution = "236758419419326578578149236827591643643287951951463827762815394185934762394672185";
        private GridFixture fixture;

        public SolverTests(GridFixture fixture)
        {
            this.fixture = fixture;
        }

        private static string Log()
        {
            // The solver may still hold the file open for writing, so it is opened with
            // FileShare.ReadWrite. The path is relative to the test process's current directory.
            using (StreamReader reader = new StreamReader(new FileStream("SudokuSolver.log", FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void SolveFinishesTypedPuzzleInGreen()
        {
            fixture.Type(Puzzle);

            Assert.Equal(new[] { "Sudoku game solved!" }, fixture.Click("Solve").ToArray());

            Assert.Equal(Solution, fixture.Values());
            fixture.Run(() =>
            {
                for (int i = 0; i < 81; i++)
                    Assert.Equal(Puzzle[i] == '.', GridFixture.IsColor(fixture.Cell(i / 9, i % 9), 144, 238, 144));
            });
            Assert.Contains("INFO: STEP 2", Log());
            Assert.Contains("is unique solution candidate for row", Log());
        }

        [Fact]
        public void StepFillsCertainCellsAndShowsCandidates()
        {
            fixture.Type(Puzzle);

            Assert.Empty(fixture.Click("Step"));

            string values = fixture.Values();
            // One Step must not finish this puzzle. Each cell left empty shows candidates, and
            // each filled one matches Solution.
            Assert.Contains('.', values);
            fixture.Run(() =>
            {
                for (int i = 0; i < 81; i++)
                {
                    if (values[i] == '.')
                        Assert.NotEqual("", fixture.Candidates(i / 9, i % 9));
                    else
                        Assert.Equal(Solution[i], values[i]);
                    Assert.Equal(Puzzle[i] == '.' && values[i] != '.', GridFixture.IsColor(fixture.Cell(i / 9, i % 9), 144, 238, 144));
                }
            });

            // the 1s in rows 2 and 3 and columns 2 and 3 leave the top left cell as the only place
            // for 1 in its box, while no cell has a single candidate: that is found, not guessed
            string hidden = "........." + "...1....." + "......1.." + ".1......." + new string('.', 18) + "..1......" + new string('.', 18);
            fixture.Type(hidden);
            Assert.Empty(fixture.Click("Step"));
            Assert.Equal("1" + hidden.Substring(1), fixture.Values());
        }

        [Fact]
        public void StepRejectsInvalidValueAndInconsistentGrid()
        {
            string invalid = "x" + Puzzle.Substring(1);
            fixture.Type(invalid);
            Assert.Equal(new[] { "Value at row=0,column =0 not valid\nmust be empty or in the range 1..9" }, fixture.Click("Step").ToArray());
            // The rejected grid is left exactly as typed, with the x still in it.
            Assert.Equal(invalid, fixture.Values());

            fixture.Type("5...5" + new string('.', 76));
            string message = (string)Assert.Single(fixture.Click("Step"));
            Assert.StartsWith("Grid is not consistent:\n1 redundant entries", message);
            // The two 5s sit at row 0, columns 0 and 4. Only the second is named as an affected
            // cell, as (1,5), counting from one.
            Assert.EndsWith("Affected cells: (1,5) ", message);
        }

        [Fact]
        public void SolveReportsUnsolvableGrid()
        {
            // the last cell of the bottom row sees every digit, while the first cell has candidates
            fixture.Type("........9" + new string('.', 63) + "12345678.");

            // The message ends in a newline, and it is the only box shown.
            Assert.Equal(new[] { "Sudoku Grid is unsolvable!\n" }, fixture.Click("Solve").ToArray());

            // the first cell sees every digit before any guess is made
            fixture.Type(".23456789" + "1" + new string('.', 71));
            Assert.Equal(new[] { "Sudoku Grid is unsolvable!\n" }, fixture.Click("Solve").ToArray());
        }

        [Fact]
        public void ResetEmptiesGridAndCandidates()
        {
            fixture.Type(Puzzle);
            fixture.Click("Step");

            fixture.Click("Reset");

            // Reset after Step must also clear candidates and colors, not only the values.
            Assert.Equal(new string('.', 81), fixture.Values());
            fixture.Run(() =>
            {
                for (int i = 0; i < 81; i++)
                {
                    Assert.Equal("", fixture.Candidates(i / 9, i % 9));
                    Assert.True(GridFixture.IsColor(fixture.Cell(i / 9, i % 9), 255, 255, 255));
                }
            });
        }

        [Fact]
        public void StepRemovesBoxLineCandidatesUpToNine()
        {
            // Row 0 holds 1 to 6 in columns 3 to 8, so 7, 8 and 9 can only go in its first three
            // cells. Step must strike them from the rest of the top left box, leaving 123456 in
            // rows 1 and 2.
            fixture.Type("...123456" + new string('.', 72));

            fixture.Click("Step");

            fixture.Run(() =>
            {
                for (int row = 1; row < 3; row++)
                    for (int col = 0; col < 3; col++)
                        Assert.Equal("123456", fixture.Candidates(row, col));
            });
            // The log counts rows from 1, so row 1 here is row 0 of the grid. Checking for 9 shows
            // that the highest digit is handled too.
            Assert.Contains("INFO: solution candidate 9 occurs 3 times on row 1 in left 3x3 box", Log());
        }
    }
}
