/*
 * Builds a window of 81 one-character text boxes, each with a small candidate label under it, plus
 * a date picker, a level list and five buttons. The solver and the loader each receive this window
 * and work through its public methods. They read and write cell text and color, show or clear
 * candidates, and read the game date and level. The buttons only pass clicks on to them, except
 * Reset, which first empties every cell to white.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace SudokuSolver
{
    /// <summary>
    /// Main window: the 9x9 grid that the solver and the loader work on, with the game date, the
    /// level and the buttons that start each job.
    /// </summary>
    public class MainGrid : Form
    {
        private TextBox[,] cells;
        private Label[,] candidateLabels;
        private DateTimePicker gameDatePicker;
        private ComboBox gameLevelList;
        private ISudokuSolver solver;
        private ISudokuLoader loader;

        public MainGrid()
        {
            Text = "Sudoku Solver";
            ClientSize = new Size(620, 480);
            cells = new TextBox[9, 9];
            candidateLabels = new Label[9, 9];

            for (int row = 0; row < 9; row++)
            {
                for (int col = 0; col < 9; col++)
                {
                    // every third row and column leaves a gap, so the 3x3 boxes stand apart
                    int left = 10 + col * 50 + (col / 3) * 8;
                    // Example: row 2 gives 10 + 100 + 0 = 110 and row 3 gives 10 + 150 + 8 = 168,
                    // so the step across a box edge is 58 pixels instead of 50.
                    int top = 10 + row * 50 + (row / 3) * 8;

                    cells[row, col] = new TextBox();
                    cells[row, col].SetBounds(left, top, 46, 26);
                    cells[row, col].Font = new Font(FontFamily.GenericSansSerif, 12);
                    cells[row, col].TextAlign = HorizontalAlignment.Center;
                    cells[row, col].MaxLength = 1;
                    cells[row, col].BackColor = Color.White;
                    // Adding row by row keeps each cell at index row * 9 + col among the TextBox
                    // controls, which the test fixture relies on; another TextBox added earlier
                    // would shift every index.
                    Controls.Add(cells[row, col]);

                    candidateLabels[row, col] = new Label();
                    candidateLabels[row, col].SetBounds(left - 2, top + 27, 50, 20);
                    candidateLabels[row, col].Font = new Font(FontFamily.GenericSansSerif, 6);
                    // The fixture finds labels the same way, by index among all Label controls, so
                    // no other Label may come before these.
                    Controls.Add(candidateLabels[row, col]);
                }
            }

            gameDatePicker = new DateTimePicker();
            gameDatePicker.Format = DateTimePickerFormat.Short;
            gameDatePicker.SetBounds(490, 10, 120, 24);
            Controls.Add(gameDatePicker);

            gameLevelList = new ComboBox();
            gameLevelList.DropDownStyle = ComboBoxStyle.DropDownList;
            gameLevelList.Items.AddRange(new object[] { "Easy", "Medium", "Hard" });
            gameLevelList.SelectedIndex = 0;
            gameLevelList.SetBounds(490, 44, 120, 24);
            Controls.Add(gameLevelList);

            solver = new AdvancedSolver(this);
            loader = new SimpleHttpLoader(this);

            AddButton("Step", 90).Click += delegate { solver.SolveStep(); };
            AddButton("Solve", 125).Click += delegate { solver.Solve(); };
            Button loadButton = AddButton("Load", 160);
            loadButton.Click += delegate { loader.LoadGame(); };
            // CanLoad is asked only here. The loader tests show it is false when the game server
            // does not answer, so the button stays disabled for the whole life of the window.
            loadButton.Enabled = loader.CanLoad();
            Button generateButton = AddButton("Generate", 195);
            generateButton.Click += delegate { loader.GenerateGame(); };
            generateButton.Enabled = loader.CanGenerate();
            AddButton("Reset", 230).Click += delegate { ResetGrid(); };
        }

        /// <summary>
        /// Date of the game to load.
        /// </summary>
        public DateTime GameDate
        {
            get { return gameDatePicker.Value; }
            // Besides the picker, the loader can change this value: the tests expect a future date
            // to read as today after Load.
            set { gameDatePicker.Value = value; }
        }

        /// <summary>
        /// Level name of the game to load: Easy, Medium or Hard.
        /// </summary>
        public string GameLevel
        {
            get { return (string)gameLevelList.SelectedItem; }
        }

        public string GetValueAt(int row, int col)
        {
            return cells[row, col].Text;
        }

        public void SetValueAt(int row, int col, string val, Color color)
        {
            cells[row, col].Text = val;
            cells[row, col].BackColor = color;
        }

        public Color GetColorAt(int row, int col)
        {
            return cells[row, col].BackColor;
        }

        /// <summary>
        /// Shows the candidate digits of a cell in small type under it.
        /// </summary>
        public void ShowCandidates(int row, int col, ArrayList candidates)
        {
            // Every element must be a string, or the typed ToArray throws. The digits are joined
            // with no separator, so "1", "2" and "6" show as 126.
            candidateLabels[row, col].Text = String.Join("", (string[])candidates.ToArray(typeof(string)));
        }

        public void ClearCandidates(int row, int col)
        {
            candidateLabels[row, col].Text = String.Empty;
        }

        private Button AddButton(string text, int top)
        {
            Button button = new Button();
            button.Text = text;
            button.SetBounds(490, top, 120, 28);
            Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Empties every cell and its candidates, then resets the solver and the loader.
        /// </summary>
        private void ResetGrid()
        {
            for (int row = 0; row < 9; row++)
            {
                for (int col = 0; col < 9; col++)
                {
                    SetValueAt(row, col, String.Empty, Color.White);
                    ClearCandidates(row, col);
                }
            }
            // The grid is emptied first, then both helpers drop what they hold. The loader tests
            // show that without this Reset, Load for an unchanged level and date does not download
            // again.
            solver.Reset();
            loader.Reset();
        }
    }
}
