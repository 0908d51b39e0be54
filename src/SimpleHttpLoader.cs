/*
 * Fetches the puzzle for the date and level chosen in the grid from a remote sudoku server over
 * HTTP. It pulls the given digits out of the returned HTML with a regular expression and writes
 * them into the grid. LoadGame remembers the level and date of the last successful parse and skips
 * the request when both are unchanged; Reset clears that memory. CanLoad only probes whether the
 * server answers, and generating games is not offered. The request and response are kept in fields
 * that LoadGame and CanLoad both overwrite.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Net;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace SudokuSolver
{
    /**
     * Remote game loader from http://sudoku.zeit.de.
     **/
    public class SimpleHttpLoader : ISudokuLoader
    {
        // remember last level
        private string lastLevel;
        // remember last game
        // the date
        private string lastDay;
        private string lastMonth;
        private string lastYear;
        /// <summary>
        /// The base address is joined with the same script path in both LoadGame and CanLoad, and
        /// clientId is sent as the kd_nr parameter.
        /// </summary>
        private string gameServerBaseUri;
        private string clientId;
        /// <summary>
        /// Maps the grid's level names to the numeric level codes placed in the request; the
        /// Hashtable's default comparer makes the keys case-sensitive.
        /// </summary>
        private Hashtable levelMapping;
        private MainGrid sudokuGrid;
        /// <summary>
        /// These are fields rather than locals, so the finally block in LoadGame closes whatever
        /// response the latest call stored.
        /// </summary>
        private HttpWebRequest request;
        private HttpWebResponse response;
        private StreamReader responseStream;

        public SimpleHttpLoader(MainGrid gui)
        {
            sudokuGrid = gui;
            // Empty strings mean nothing has been loaded yet, so the first LoadGame always differs
            // from them and sends a request.
            lastLevel = String.Empty;

            lastDay = String.Empty;
            lastMonth = String.Empty;
            lastYear = String.Empty;

            gameServerBaseUri = "http://sudoku.zeit.de";
            clientId = "YOUR_CLIENT_ID";

            levelMapping = new Hashtable(3);
            levelMapping.Add("Easy", "2");
            levelMapping.Add("Medium", "3");
            levelMapping.Add("Hard", "4");
        }

        /// <summary>
        /// Clearing the remembered level and date forces the next LoadGame to fetch again even for
        /// an unchanged selection; the grid itself is not touched.
        /// </summary>
        public void Reset()
        {
            lastLevel = String.Empty;

            lastDay = String.Empty;
            lastMonth = String.Empty;
            lastYear = String.Empty;
        }

        public void LoadGame()
        {
            // Date parts are unpadded, so March 5 gives month "3" and day "5", both in the request
            // and in the comparison with the remembered values.
            string day = sudokuGrid.GameDate.Day.ToString();
            string month = sudokuGrid.GameDate.Month.ToString();
            string year = sudokuGrid.GameDate.Year.ToString();

            // GameLevel must be Easy, Medium or Hard, since the Hashtable indexer returns null for
            // any other key.
            string level = (string)levelMapping[sudokuGrid.GameLevel];
            string game_cmd = "level";

            // A date later than now is replaced by the current time, both in the grid and in the
            // values used for the request.
            if (sudokuGrid.GameDate.CompareTo(DateTime.Now) > 0)
            {
                sudokuGrid.GameDate = DateTime.Now;
                day = sudokuGrid.GameDate.Day.ToString();
                month = sudokuGrid.GameDate.Month.ToString();
                year = sudokuGrid.GameDate.Year.ToString();
            }

            // A request is sent only when the level or date differs from the last successful
            // parse. Since those values are stored only after a successful parse, a failed load is
            // retried on the next call.
            if (!level.Equals(lastLevel) ||
                !day.Equals(lastDay) ||
                !month.Equals(lastMonth) ||
                !year.Equals(lastYear))
            {
                string url = gameServerBaseUri +
                    "/cgi-bin/sudoku/sudoku_kd_app_relaunch.pl?" +
                    "action=" + game_cmd +
                    "&kd_nr=" + clientId +
                    "&year=" + year +
                    "&month=" + month +
                    "&day=" + day +
                    "&level=-c+" + level;
                try
                {
                    request = (HttpWebRequest)WebRequest.Create(url);
                    // GetResponse throws WebException for error status codes and connection
                    // failures, so those cases end in the catch below.
                    response = (HttpWebResponse)request.GetResponse();

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        responseStream = new StreamReader(response.GetResponseStream(), Encoding.UTF8);

                        // The remembered values change only here, after at least one digit was
                        // found in the page.
                        if (ParseGame(responseStream))
                        {
                            lastLevel = level;
                            lastDay = day;
                            lastMonth = month;
                            lastYear = year;
                        }
                        else
                        {
                            MessageBox.Show("Game has unknown data format on server.\n" +
                                            "If the problem persists please contact 'support@solver.example'",
                                            "Sudoku Server",
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Error);
                        }

                        // The reader is closed only on the OK branch; the response itself is
                        // closed in finally.
                        responseStream.Close();
                    }
                    else
                    {
                        MessageBox.Show("Game server is not available:\n" + response.StatusDescription +
                                        "\nIf the problem persists, please report to 'support@solver.example'",
                                        "Sudoku Solver",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                    }
                }
                catch (WebException ex)
                {
                    MessageBox.Show("Game cannot be loaded from server:\n" + ex.Message +
                                    "\nIf the problem persists, please report to 'support@solver.example'",
                                    "Sudoku Solver",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }
                finally
                {
                    // closing the response releases the connection also when reading or parsing fails
                    if (response != null)
                        response.Close();
                }
            }
        }

        public bool CanLoad()
        {
            // Probes the script with an empty action; only the HTTP status matters, and the body
            // is never read.
            string url = gameServerBaseUri +
                "/cgi-bin/sudoku/sudoku_kd_app_relaunch.pl?" +
                "action=&kd_nr=" + clientId;

            try
            {
                request = (HttpWebRequest)WebRequest.Create(url);
                response = (HttpWebResponse)request.GetResponse();

                // Returns true only for status 200. Any other status that is received returns
                // false after closing the response, and any WebException also gives false.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    response.Close();
                    return true;
                }
                response.Close();
                return false;
            }
            catch (WebException)
            {
                return false;
            }
        }

        // not supported by loader
        public void GenerateGame()
        {
        }

        public bool CanGenerate()
        {
            // This always returns false, matching the empty GenerateGame above.
            return false;
        }        

        // parse html response for sudoku data using regular expression
        private bool ParseGame(StreamReader reader)
        {
            // Maps field numbers (as text) to digits; a field number that matches twice keeps its
            // last digit.
            Hashtable fieldValues = new Hashtable();
            bool found = false;
            // The whole page is read into memory before matching.
            string html = reader.ReadToEnd();

            // mapping of game grid positions to board positions
            // FELD1 - FELD9      => y grid[0, 0] to grid[0, 8]
            // FELD10 - FELD18    => y grid[1, 0] to grid[1, 8]
            // FELD19 - FELD27    => y grid[2, 0] to grid[2, 8]
            // FELD28 - FELD36    => y grid[3, 0] to grid[3, 8]
            // FELD37 - FELD45    => y grid[4, 0] to grid[4, 8]
            // FELD46 - FELD54    => y grid[5, 0] to grid[5, 8]
            // FELD55 - FELD63    => y grid[6, 0] to grid[6, 8]
            // FELD64 - FELD72    => y grid[7, 0] to grid[7, 8]
            // FELD73 - FELD81    => y grid[8, 0] to grid[8, 8]
            Regex re = new Regex(@"name=""FELD(\d{1,2})""\s*\nmaxlength=""\d"" value=""(\d)"" readonly\s*?");

            // Each match is an input named FELD plus a one- or two-digit number, with a
            // single-digit value and a readonly marker. The name and maxlength attributes must be
            // separated by a line break.
            MatchCollection mc = re.Matches(html);

            foreach (Match m in mc)
            {
                string fieldId = m.Groups[1].Value;
                string fieldVal = m.Groups[2].Value;

                fieldValues[fieldId] = fieldVal;
                found = true;
            }

            // load game to sudoku grid
            int fieldNumber = 0;
            for (int row = 0; row < 9; row++)
            {
                for (int col = 0; col < 9; col++)
                {
                    // fields are numbered from left to right, row by row
                    fieldNumber++;
                    // The board is cleared only when at least one digit was found, so a page
                    // without matches leaves the current game untouched and makes ParseGame return
                    // false.
                    if (found)
                    {
                        sudokuGrid.SetValueAt(row, col, string.Empty, Color.White);
                        sudokuGrid.ClearCandidates(row, col);
                    }
                    // Here fieldNumber equals row * 9 + col + 1, so row 2, column 4 looks up "23";
                    // a cell with no match stays empty after the clearing above.
                    if (fieldValues.ContainsKey(fieldNumber.ToString()))
                    {
                        sudokuGrid.SetValueAt(row, col, (string)fieldValues[fieldNumber.ToString()], Color.White);
                    }
                }
            }
            return found;
        }
    }
}
