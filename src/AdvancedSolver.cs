/*
 * Adds a box-line elimination step on top of the simple solver's candidate pass. For every row,
 * and then every column, each digit whose candidates in that line number two or three and all sit
 * in one 3 x 3 box is removed from the other cells of that box. It works directly on the shared
 * candidate table tempGridValues, so removals made in the row pass already affect the counts seen
 * by the column pass. Each change is pushed to the grid display through ShowCandidates. The
 * override of ResolvePossibleCandidates chains the base candidate resolution with this extra step.
 */
using System;

namespace SudokuSolver
{
    public class AdvancedSolver : SimpleSolver
    {
        /// <summary>
        /// The grid is handed unchanged to the base constructor; this class declares no fields of
        /// its own.
        /// </summary>
        public AdvancedSolver(MainGrid gui)
            : base(gui)
        {
        }

        protected override void ResolvePossibleCandidates()
        {
            // The base candidate pass runs first, so the box-line check below works on whatever
            // candidates that pass leaves behind.
            base.ResolvePossibleCandidates();
            ResolveAllInBoxCandidates();
        }

        /**
         * Extends the simple solver by searching for solution candidate values
         * that occur two or three times in a row or column, all inside the same
         * 3 x 3 box, and removes them from the remaining cells of that box.
         */
        protected override void ResolveAllInBoxCandidates()
        {
            // Row pass: for each of the 9 rows and each digit, it works out whether the digit's
            // candidates in that row are confined to a single box.
            for (int row = 0; row < 9; row++)
            {
                // Candidates are compared as strings of val, so val runs 1 to 9 as the candidate
                // lists store their digits.
                for (int val = 1; val <= 9; val++)
                {
                    // check each row for occurences of candidate value in row
                    int occurences = CountOccurencesInRow(val, row);
                    // A count of 0 or 1 is skipped, and so is any count of four or more, since
                    // four cells of a row cannot all fit within the three columns of one box.
                    if (occurences == 2 || occurences == 3)
                    {
                        // remember box start and end
                        int start_row = 0;
                        int end_row = 0;
                        // Row 4, for example, falls in the second band, so start_row becomes 3 and
                        // end_row becomes 6, which is the exclusive end used by the box_row loops
                        // below.
                        if (0 <= row && row < 3)
                        {
                            start_row = 0;
                            end_row = 3;
                        }
                        else if (3 <= row && row < 6)
                        {
                            start_row = 3;
                            end_row = 6;
                        }
                        else if (6 <= row && row < 9)
                        {
                            start_row = 6;
                            end_row = 9;
                        }

                        // remember occurences of candidate in row
                        int[] cols_occurences = new int[occurences];
                        int ctr = 0;

                        // This scan collects, in ascending order, the column indices of the cells
                        // whose candidates hold val, skipping null entries. It must find the same
                        // cells CountOccurencesInRow counted, because the array was sized from
                        // that count.
                        for (int col = 0; col < 9; col++)
                        {
                            if (tempGridValues[row, col] != null && tempGridValues[row, col].Contains(val.ToString()))
                            {
                                cols_occurences[ctr] = col;
                                ctr++;
                            }
                        }

                        // check for occurences of candidate value inside 3 x 3 left, middle or right box
                        bool all_in_left_box = true;
                        bool all_in_middle_box = true;
                        bool all_in_right_box = true;

                        // Each flag stays true only if every adjacent pair of recorded columns
                        // lies inside that box's columns. Because occurrences is at least two, the
                        // loop runs at least once, so at most one flag can survive. Example:
                        // columns 3 and 5 leave only all_in_middle_box true.
                        for (ctr = 1; ctr < occurences; ctr++)
                        {
                            all_in_left_box = all_in_left_box &&
                                                ((0 <= cols_occurences[ctr - 1]) && (cols_occurences[ctr - 1] < 3)) &&
                                                ((0 <= cols_occurences[ctr]) && (cols_occurences[ctr] < 3));
                            all_in_middle_box = all_in_middle_box &&
                                                ((3 <= cols_occurences[ctr - 1]) && (cols_occurences[ctr - 1] < 6)) &&
                                                ((3 <= cols_occurences[ctr]) && (cols_occurences[ctr] < 6));
                            all_in_right_box = all_in_right_box &&
                                                ((6 <= cols_occurences[ctr - 1]) && (cols_occurences[ctr - 1] < 9)) &&
                                                ((6 <= cols_occurences[ctr]) && (cols_occurences[ctr] < 9));
                        }
                        // If val must fall within the left box in this row, no other row of that
                        // box can hold it. So val is removed from the left box cells in the other
                        // two rows of the band; with row 4 that means rows 3 and 5, columns 0 to
                        // 2.
                        if (all_in_left_box)
                        {
                            for (int box_row = start_row; box_row < end_row; box_row++)
                            {
                                for (int box_col = 0; box_col < 3; box_col++)
                                {
                                    // The box_row != row test keeps the candidates on the line
                                    // itself, and the null check skips cells that have no
                                    // candidate list.
                                    if (tempGridValues[box_row, box_col] != null &&
                                        box_row != row &&
                                        tempGridValues[box_row, box_col].Contains(val.ToString()))
                                    {
                                        tempGridValues[box_row, box_col].Remove(val.ToString());
                                        // The display is refreshed for each changed cell with its
                                        // reduced list.
                                        sudokuGrid.ShowCandidates(box_row, box_col, tempGridValues[box_row, box_col]);
                                    }
                                }
                            }
                            // This entry is written whenever the pattern is found, even if no
                            // other cell in the box held val; the row is logged 1-based.
                            Log2File("INFO: solution candidate " + val + " occurs " + occurences +
                                      " times on row " + (row + 1) +
                                      " in left 3x3 box and therefore will be removed from all remaining cells in that box.");
                        }
                        else if (all_in_middle_box)
                        {
                            // This is the same elimination for the middle box, covering columns 3
                            // to 5 in the band's other two rows.
                            for (int box_row = start_row; box_row < end_row; box_row++)
                            {
                                for (int box_col = 3; box_col < 6; box_col++)
                                {
                                    if (tempGridValues[box_row, box_col] != null && 
                                        box_row != row && 
                                        tempGridValues[box_row, box_col].Contains(val.ToString()))
                                    {
                                        tempGridValues[box_row, box_col].Remove(val.ToString());
                                        sudokuGrid.ShowCandidates(box_row, box_col, tempGridValues[box_row, box_col]);
                                    }
                                }
                            }
                            Log2File("INFO: solution candidate " + val + " occurs " + occurences +
                                      " times on row " + (row + 1) +
                                      " in middle 3x3 box and therefore will be removed from all remaining cells in that box.");
                        }
                        else if (all_in_right_box)
                        {
                            // This is the same elimination for the right box, covering columns 6
                            // to 8 in the band's other two rows.
                            for (int box_row = start_row; box_row < end_row; box_row++)
                            {
                                for (int box_col = 6; box_col < 9; box_col++)
                                {
                                    if (tempGridValues[box_row, box_col] != null && 
                                        box_row != row && 
                                        tempGridValues[box_row, box_col].Contains(val.ToString()))
                                    {
                                        tempGridValues[box_row, box_col].Remove(val.ToString());
                                        sudokuGrid.ShowCandidates(box_row, box_col, tempGridValues[box_row, box_col]);
                                    }
                                }
                            }
                            Log2File("INFO: solution candidate " + val + " occurs " + occurences +
                                      " times on row " + (row + 1) +
                                      " in right 3x3 box and therefore will be removed from all remaining cells in that box.");
                        }
                    }
                }
            }

            // Column pass: it mirrors the row pass with rows and columns swapped. It runs on the
            // candidates already reduced above, so a digit removed there may no longer reach a
            // count of two or three here.
            for (int col = 0; col < 9; col++)
            {
                for (int val = 1; val <= 9; val++)
                {
                    // check each column for occurences of candidate value in column
                    int occurences = CountOccurencesInCol(val, col);
                    if (occurences == 2 || occurences == 3)
                    {
                        // remember box start and end
                        int start_col = 0;
                        int end_col = 0;
                        // Column 7, for example, falls in the third stack, so start_col becomes 6
                        // and end_col becomes 9, the exclusive end used by the box_col loops.
                        if (0 <= col && col < 3)
                        {
                            start_col = 0;
                            end_col = 3;
                        }
                        else if (3 <= col && col < 6)
                        {
                            start_col = 3;
                            end_col = 6;
                        }
                        else if (6 <= col && col < 9)
                        {
                            start_col = 6;
                            end_col = 9;
                        }

                        // remember occurences of candidate in column
                        int[] rows_occurences = new int[occurences];
                        int ctr = 0;

                        // Row indices come out in ascending order; the array size again relies on
                        // CountOccurencesInCol agreeing with this scan.
                        for (int row = 0; row < 9; row++)
                        {
                            if (tempGridValues[row, col] != null && tempGridValues[row, col].Contains(val.ToString()))
                            {
                                rows_occurences[ctr] = row;
                                ctr++;
                            }
                        }
                        // check for occurences of candidate value inside 3 x 3 top, center or bottom box
                        bool all_in_top_box = true;
                        bool all_in_center_box = true;
                        bool all_in_bottom_box = true;

                        // Example: val found in rows 0 and 2 of a column leaves only
                        // all_in_top_box true.
                        for (ctr = 1; ctr < occurences; ctr++)
                        {
                            all_in_top_box = all_in_top_box &&
                                                ((0 <= rows_occurences[ctr - 1]) && (rows_occurences[ctr - 1] < 3)) &&
                                                ((0 <= rows_occurences[ctr]) && (rows_occurences[ctr] < 3));
                            all_in_center_box = all_in_center_box &&
                                                ((3 <= rows_occurences[ctr - 1]) && (rows_occurences[ctr - 1] < 6)) &&
                                                ((3 <= rows_occurences[ctr]) && (rows_occurences[ctr] < 6));
                            all_in_bottom_box = all_in_bottom_box &&
                                                ((6 <= rows_occurences[ctr - 1]) && (rows_occurences[ctr - 1] < 9)) &&
                                                ((6 <= rows_occurences[ctr]) && (rows_occurences[ctr] < 9));
                        }
                        // Removes val from the top box cells in the other two columns of the
                        // stack. With column 7 that means columns 6 and 8, rows 0 to 2.
                        if (all_in_top_box)
                        {
                            for (int box_row = 0; box_row < 3; box_row++)
                            {
                                for (int box_col = start_col; box_col < end_col; box_col++)
                                {
                                    // The box_col != col test keeps the candidates in the column
                                    // being examined.
                                    if (tempGridValues[box_row, box_col] != null &&
                                        box_col != col &&
                                        tempGridValues[box_row, box_col].Contains(val.ToString()))
                                    {
                                        tempGridValues[box_row, box_col].Remove(val.ToString());
                                        sudokuGrid.ShowCandidates(box_row, box_col, tempGridValues[box_row, box_col]);
                                    }
                                }
                            }
                            // Like the row pass, this entry is written once the pattern is found,
                            // whether or not anything was removed; the column is logged 1-based.
                            Log2File("INFO: solution candidate " + val + " occurs " + occurences +
                                      " times on column " + (col + 1) +
                                      " in top 3x3 box and therefore will be removed from all remaining cells in that box.");
                        }
                        else if (all_in_center_box)
                        {
                            // This is the same elimination for the center box, covering rows 3 to
                            // 5.
                            for (int box_row = 3; box_row < 6; box_row++)
                            {
                                for (int box_col = start_col; box_col < end_col; box_col++)
                                {
                                    if (tempGridValues[box_row, box_col] != null && 
                                        box_col != col && 
                                        tempGridValues[box_row, box_col].Contains(val.ToString()))
                                    {
                                        tempGridValues[box_row, box_col].Remove(val.ToString());
                                        sudokuGrid.ShowCandidates(box_row, box_col, tempGridValues[box_row, box_col]);
                                    }
                                }
                            }
                            Log2File("INFO: solution candidate " + val + " occurs " + occurences +
                                      " times on column " + (col + 1) +
                                      " in middle 3x3 box and therefore will be removed from all remaining cells in that box.");
                        }
                        else if (all_in_bottom_box)
                        {
                            // This is the same elimination for the bottom box, covering rows 6 to
                            // 8.
                            for (int box_row = 6; box_row < 9; box_row++)
                            {
                                for (int box_col = start_col; box_col < end_col; box_col++)
                                {
                                    if (tempGridValues[box_row, box_col] != null && 
                                        box_col != col && 
                                        tempGridValues[box_row, box_col].Contains(val.ToString()))
                                    {
                                        tempGridValues[box_row, box_col].Remove(val.ToString());
                                        sudokuGrid.ShowCandidates(box_row, box_col, tempGridValues[box_row, box_col]);
                                    }
                                }
                            }
                            Log2File("INFO: solution candidate " + val + " occurs " + occurences +
                                      " times on column " + (col + 1) +
                                      " in bottom 3x3 box and therefore will be removed from all remaining cells in that box.");
                        }
                    }
                }
            }
        }
    }
}
