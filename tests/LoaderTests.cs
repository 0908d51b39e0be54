/*
 * Drives loading through the shared window's controls. Each test sets a level and date, clicks
 * Load and compares the grid with the games written in the script that the fixture runs as the
 * server. Together the tests pin down when Load downloads, that loading clears earlier values,
 * candidates and colors, how a future date is treated, and the message shown when the server
 * cannot be reached.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Xunit;

namespace SudokuSolver.Tests
{
    /// <summary>
    /// Loading games from the game server stand-in with Load, Reset and the level and date.
    /// </summary>
    [Collection("grid")]
    public class LoaderTests
    {
        private GridFixture fixture;

        public LoaderTests(GridFixture fixture)
        {
            this.fixture = fixture;
        }

        private void SelectLevel(string level)
        {
            fixture.Run(() => fixture.Grid.Controls.OfType<System.Windows.Forms.ComboBox>().Single().SelectedItem = level);
        }

        private string LoadAfterReset(string level, DateTime date)
        {
            // Reset comes first because Load skips the download when the level and date are
            // unchanged. No message box may open.
            fixture.Click("Reset");
            SelectLevel(level);
            fixture.Run(() => fixture.Grid.GameDate = date);
            Assert.Empty(fixture.Click("Load"));
            return fixture.Values();
        }

        private static bool IsServed(string values)
        {
            // A loaded grid counts as served when the same 81 characters appear in quotes in the
            // server script.
            return File.ReadAllText(GridFixture.StandIn).Contains("\"" + values + "\"");
        }

        [Fact]
        public void LoadFillsServedGameThatSolveSolves()
        {
            // Typing a digit and running Step leaves values, candidates and colors behind, so the
            // checks below show that Load clears all three.
            fixture.Type("1" + new string('.', 80));
            fixture.Click("Step");
            fixture.Run(() => fixture.Grid.GameDate = DateTime.Now);

            Assert.Empty(fixture.Click("Load"));

            string values = fixture.Values();
            Assert.True(IsServed(values), values);
            fixture.Run(() =>
            {
                for (int i = 0; i < 81; i++)
                {
                    Assert.Equal("", fixture.Candidates(i / 9, i % 9));
                    Assert.True(GridFixture.IsColor(fixture.Cell(i / 9, i % 9), 255, 255, 255));
                }
            });
            Assert.Equal(new[] { "Sudoku game solved!" }, fixture.Click("Solve").ToArray());
            Assert.DoesNotContain('.', fixture.Values());
        }

        [Fact]
        public void LoadDownloadsOnlyForNewLevelDateOrAfterReset()
        {
            string easy = LoadAfterReset("Easy", DateTime.Now);
            int empty = easy.IndexOf('.');
            fixture.Run(() => fixture.Cell(empty / 9, empty % 9).Text = "9");

            // With the same level and date and no Reset, nothing is downloaded again, so the 9
            // typed into the first empty cell survives.
            fixture.Click("Load");
            Assert.Equal("9", fixture.Values().Substring(empty, 1));

            Assert.Equal(easy, LoadAfterReset("Easy", DateTime.Now));
            // Changing only the level, without Reset, is enough to download a different game.
            SelectLevel("Medium");
            fixture.Click("Load");
            string medium = fixture.Values();
            Assert.NotEqual(easy, medium);
            Assert.True(IsServed(medium), medium);
            Assert.NotEqual(easy, LoadAfterReset("Easy", DateTime.Now.AddDays(-1)));
        }

        [Fact]
        public void LoadPullsFutureDateBackToToday()
        {
            string today = LoadAfterReset("Hard", DateTime.Now);

            string future = LoadAfterReset("Hard", DateTime.Now.AddDays(3));

            Assert.Equal(today, future);
            fixture.Run(() => Assert.Equal(DateTime.Today, fixture.Grid.GameDate.Date));
        }

        [Fact]
        public void LoadReportsServerThatDoesNotAnswer()
        {
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            // No server listens on a fresh free port, so every request through this proxy fails.
            // The finally block puts the old proxy back for the other tests sharing the window.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + GridFixture.FreePort());
            try
            {
                SimpleHttpLoader loader = new SimpleHttpLoader(fixture.Grid);
                bool canLoad = true;
                fixture.Run(() => canLoad = loader.CanLoad());
                Assert.False(canLoad);

                string message = (string)Assert.Single(fixture.Shows(loader.LoadGame));
                Assert.StartsWith("Game cannot be loaded from server", message);
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
            }
        }
    }
}
