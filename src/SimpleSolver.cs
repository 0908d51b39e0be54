using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing;


namespace SudokuSolver
{
	/// <summary>
	/// Solver class that tries to solve Sudoku games in the most simple way
	/// </summary>

	public class SimpleSolver : ISudokuSolver
	{
		protected MainGrid sudokuGrid;
		protected int step;
		protected StreamWriter writer;
		
		protected ArrayList[,] tempGridValues;
		protected string[,] snapshotValues;
		
		protected ArrayList uniqueValues;
		protected ArrayList alternativeCandidates;
		protected int alternativeRow;
		protected int alternativeCol;
		protected int alternativeIndex;
		private ArrayList inconsistentCells;

		public SimpleSolver(MainGrid gui)
		{
			sudokuGrid = gui;
			step = 0;
			tempGridValues = new ArrayList[9,9];
			snapshotValues = new string[9,9];
			uniqueValues = new ArrayList();
			alternativeCandidates = new ArrayList();
			alternativeRow = 0;
			alternativeCol = 0;
			alternativeIndex = 0;
			inconsistentCells = new ArrayList();
			
			// try to open log file with utf-8 encoding
			try
			{
				// FileMode.Create truncates any log from an earlier run. FileShare.Read lets the
				// file be viewed while the solver holds it open.
				writer = new StreamWriter(new FileStream(Directory.GetCurrentDirectory()
					                                     + "/" + "SudokuSolver.log",
                                                          FileMode.Create,
                                                          FileAccess.Write,
					                                      FileShare.Read),
                                                          Encoding.UTF8);
			}
			catch (IOException e)
			{
				MessageBox.Show("Log file cannot be created:\n" + e.Message,
				                "Sudoku Solver",
					             MessageBoxButtons.OK,
					              MessageBoxIcon.Warning);
                // A null writer turns Log2File into a no-op, so the solver runs without a log.
                writer = null;
			}
		}
		
		/// <summary>
		/// Recursively try to solve the game
		/// </summary>
		public void Solve()
		{
			// Each productive step adds one call level, so the depth grows with the number of
			// steps needed.
			if (SolveStep() == true)
				Solve();
		}
		
		/// <summary>
		/// Try to solve the game in one step
		/// </summary>
		public bool SolveStep()
		{
			// check for valid row/col inputs
			int i, j;
			Regex regexp;
			for (i = 0; i < 9; i++)
			{
				for (j = 0; j < 9; j++)
				{
					regexp = new Regex("^[1-9]{1}$");
					// Anything other than empty or one digit 1..9 stops the step before any
					// candidate work. Later parsing with Convert.ToInt32 and the snapshot format
					// both rely on this.
					if ((regexp.IsMatch(sudokuGrid.GetValueAt(i,j)) == false)
                        && (sudokuGrid.GetValueAt(i, j).Equals(string.Empty) == false))
					{
						MessageBox.Show("Value at row="+i+",column ="+ j + " not valid\n"
                                             + "must be empty or in the range 1..9" ,
							             "Sudoku Solver",
							             MessageBoxButtons.OK,
							             MessageBoxIcon.Stop);
						return false;
					}
				}
			}

            // check the predefined cells for consistency
            if (IsGridConsistent() == false)
            {
                string list = "";
                for (int x = 0; x < inconsistentCells.Count; x++)
                {
                    list += inconsistentCells[x] + " ";
                    // This breaks the line after the 11th, 21st and further entries, where x is
                    // 10, 20 and so on.
                    if ((x > 1) && ((x % 10) == 0))
                        list += "\n";
                }

                MessageBox.Show("Grid is not consistent:\n"
                                    + inconsistentCells.Count
                                    + " redundant entries in rows, columns or 3x3 boxes\n"
                                    + "Affected cells: " + list,
                                "Sudoku Solver",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Stop);
                return false;
            }

			
			// increase step counter
			step++;
			// The header is written only on the first step after construction or Reset.
			if (step == 1)
			{
				Log2File("");
				Log2File("INFO: Resolving Sudoku game");
			}
			Log2File("INFO: STEP " + step);
			
			// first find out possible values for each empty cell in the grid
			ResolvePossibleCandidates();

			// resolve unique candidates
			ResolveUniqueCandidates();
			
			// resolve hidden unique candidates
			ResolveHiddenUniqueCandidates();
			
			// -------------
			// check if game is done
			// --------------
			if (IsDone() == true)
			{
				// if this was a alternative candidates grid,
				// set the last solution candidate verified
				if (alternativeCandidates.Count > 0)
					SetCellSolution(alternativeRow, alternativeCol, (string)alternativeCandidates[alternativeIndex]);
				
				// show solved message
				MessageBox.Show("Sudoku game solved!",
				                "Sudoku Solver",
					            MessageBoxButtons.OK,
						        MessageBoxIcon.Asterisk);
				Log2File("INFO: Sudokug game solved!");
				Log2File("");
				
				// reset GUI and algorithm
				Reset();
				
				// False stops the recursion in Solve after success. Reset has already cleared the
				// guess state for the next run.
				return false;
			}
			
			// ---------
			// unique or hidden unique solution values found: go on check
			// ---------
			if (uniqueValues.Count > 0)
				return true;

			// --------------
			// no unique solutions found: try each candidate
			// --------------
			return ResolveByTryingCandidates();
		}
		
		/// <summary>
		/// Check grid candidates for unique solution circumstances
		/// </summary>
		protected void ResolveUniqueCandidates()
		{
			// -------------
			// find all grid positions with one possible solution candidate value
			// -------------
			uniqueValues.Clear();
			
			for (int i = 0; i < 9; i++)
			{
				for (int j = 0; j < 9; j++)
				{
					// candidate exists and has exactly one solution for this place
					if ((tempGridValues[i,j] != null)
                        && (tempGridValues[i, j].Count == 1))
					{
						string myval = (string)tempGridValues[i,j][0];
						SetCellSolution(i,j, myval);

						uniqueValues.Add(myval);
						Log2File("INFO: " + myval + " is unique solution candidate for row "
                                          + (i+1) + ",column " + (j+1) + " and therefore is the solution for this cell");
					}
				}
			}
		}
		
		
		/// <summary>
		/// Checks if a solution candidate is a hidden unique solution for the rows, columns and boxes
		/// </summary>
		protected void ResolveHiddenUniqueCandidates()
		{
			// check rows, columns and boxes
			for (int i = 0; i < 9; i++)
				ResolveOnceInRowCandidates(i);

			for (int i = 0; i < 9; i++)
				ResolveOnceInColCandidates(i);
			
			// Boxes are scanned after rows and columns, so they see every value those passes
			// placed.
			ResolveOnceInBoxCandidates(0, 3, 0, 3);
			ResolveOnceInBoxCandidates(0, 3, 3, 6);
			ResolveOnceInBoxCandidates(0, 3, 6, 9);
			ResolveOnceInBoxCandidates(3, 6, 0, 3);
			ResolveOnceInBoxCandidates(3, 6, 3, 6);
			ResolveOnceInBoxCandidates(3, 6, 6, 9);
			ResolveOnceInBoxCandidates(6, 9, 0, 3);
			ResolveOnceInBoxCandidates(6, 9, 3, 6);
			ResolveOnceInBoxCandidates(6, 9, 6, 9);
		}

		
		/// <summary>
		/// Checks if a solution candidate is a hidden unique solution for the rows
		/// </summary>
		/// <param name="row">Row in the Sudoku grid (0..8)</param>
		protected void ResolveOnceInRowCandidates(int row)
		{
			int i, j;
			
			for (i = 1; i <= 9; i++)
			{
				// candidate found in row: solution for another cell
				if (CountOccurencesInRow(i, row) == 1)
				{
					for (j = 0; j < 9; j++)
					{
						if ((tempGridValues[row,j] != null)
                            && tempGridValues[row,j].Contains(i.ToString()))
						{
							string val = i.ToString();
							SetCellSolution(row, j, val);
							uniqueValues.Add(val);
							Log2File("INFO: solution candidate "
                                         + val + " occurs once on row "
                                         + (row+1) + " and therefore is solution for row " + (row+1)
                                         + ",column " + (j+1));
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Checks if a solution candidate is a hidden unique solution for the columns
		/// </summary>
		/// <param name="col">Column in the Sudoku grid (0..8)</param>
		protected void ResolveOnceInColCandidates(int col)
		{
			int i, j;
			
			for (i = 1; i <= 9; i++)
			{
				// candidate found once in column: solution for this cell
				if (CountOccurencesInCol(i,col) == 1)
				{
					for (j = 0; j < 9; j++)
					{
						if ((tempGridValues[j,col] != null)
                            && tempGridValues[j,col].Contains(i.ToString()))
						{
							string val = i.ToString();
							SetCellSolution(j, col, val);
							uniqueValues.Add(val);
							Log2File("INFO: solution candidate "
                                         + val + " occurs once on column "
                                         + (col+1) + " and therefore is solution for row " + (j+1)
                                         + ",column " + (col+1));
							
						}
					}
				}
			}
		}
		
		
		/// <summary>
		/// Bounds are half-open: rows beginrow..endrow-1 and columns begincol..endcol-1. The calls
		/// pass the nine 3x3 boxes, for example 3, 6, 6, 9 for the middle-right box.
		/// </summary>
		protected void ResolveOnceInBoxCandidates(int beginrow, int endrow, int begincol, int endcol)
		{
			int i, row, col;
			
			for (i = 1; i <= 9; i++)
			{
				if (CountOccurencesInBox(i, beginrow, endrow, begincol, endcol) == 1)
				{
					for (row = beginrow; row < endrow; row++)
					{
						for (col = begincol; col < endcol; col++)
						{
							if ((tempGridValues[row,col] != null)
                                && tempGridValues[row,col].Contains(i.ToString()))
							{
								string val = i.ToString();
								SetCellSolution(row, col, val);
								uniqueValues.Add(val);
								Log2File("INFO: solution candidate " + val + " occurs once in one 3x3 box and "
                                              + "therefore is solution for row " + (row+1) + ",column " + (col+1));
								
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Resolve the puzzle by trying the solution candidates
		/// </summary>
		protected bool ResolveByTryingCandidates()
		{
			// if no empty alternative grid snapshot exists: a new guess needs to be done
			if (alternativeCandidates.Count == 0)
			{

				// no unique solution found - try candidates
				// take first unprocessed cell and take a solution candidate from
				// the list to put it into the grid
				Log2File("INFO: No more unique solutions found. Try all solution candidates " +
                             "for the empty cells");
				DoGridSnapshot();
				alternativeRow = 0;
				alternativeCol = 0;
				// the next candidate, taken below, is then the first
				alternativeIndex = -1;
				for (int i = 0; i < 9; i ++)
				{
					for (int j = 0; j < 9; j++)
					{
						if (sudokuGrid.GetValueAt(i, j).Equals(string.Empty) == true)
						{
							alternativeRow = i;
							alternativeCol = j;
							// Guesses are made at one cell only. Later failures move on to the
							// next candidate of this same cell and never pick a second cell.
							alternativeCandidates = GetSolutionCandidates(i, j);
							
							// end loop
							i = j = 8;
						}
					}
				}
			}
			
			// every guess, the first after a new snapshot too: a cell without any candidate
			// leaves the grid unsolvable at once
			{
				// take the next candidate
				alternativeIndex ++;
				if (alternativeIndex <= (alternativeCandidates.Count-1))
				{
					// reset the grid to the snapshot
					RevertToGridSnapshot();
					
					// set alternative from list to grid continue solving loop
					SetCellCandidate(alternativeRow, alternativeCol, (string)alternativeCandidates[alternativeIndex]);
				}
				else
				{
					// all alternative solution have failed: show unsolvable message and cancel
					MessageBox.Show("Sudoku Grid is unsolvable!\n",
					                "Sudoku Solver",
					                MessageBoxButtons.OK,
					                MessageBoxIcon.Warning);
					Log2File("INFO: Sudoku grid is unsolvable!");
					Log2File("");
					
					// reset cell that has no possible solution
					sudokuGrid.SetValueAt(alternativeRow,
                                          alternativeCol,
                                          string.Empty,
                                          Color.White);
					
					// reset GUI and solution algorithm
					Reset();
					
					return false;
				}
			}
			// A new or next guess counts as progress, so Solve keeps stepping.
			return true;
		}
		/// <summary>
		/// check the tempGridValues cell for pairs and remove them from the other entries in the row/col/box
		/// </summary>
		protected virtual void ResolveCandidatePairs()
		{
		}

        /// <summary>
		/// Check the tempGridValues 
        /// for hidden pairs that means pairs of candidates within one row/col/box, but
        /// in other rows/cols and other places within the same 3*3box.
		/// </summary>
		protected virtual void ResolveHiddenCandidatePairs()
		{
		}

		protected virtual void ResolveAllInBoxCandidates()
		{
		}

        
		/// <summary>
		/// Reset solver and grid
		/// </summary>
		public void Reset()
		{
			// Only the guess marker and step counter are reset. The snapshot, candidate arrays and
			// grid contents stay as they are.
			alternativeCandidates.Clear();
			step = 0;
		}
		
		/// <summary>
		/// Check if pre-defined solutions in the grid are violating the Sudoku rules
		/// </summary>
		/// <returns>true : solutions are ok, false : error in predefined cell values</returns>
		protected bool IsGridConsistent()
		{
			ArrayList boxValues = new ArrayList();
			ArrayList colValues = new ArrayList();
			ArrayList rowValues = new ArrayList();
			// A cell is listed once even if it repeats a digit in its box, its row and its column.
			// The first occurrence of a digit is never listed, only the later ones in scan order.
			inconsistentCells.Clear();
			
			// ------------
			// check 3x3 matrix
			// ------------
			
			// check 3x3 matrix no. 01
			for (int row = 0; row < 3; row ++)
			{
				for (int col = 0; col < 3; col++)
				{
					string val = sudokuGrid.GetValueAt(row, col);

					// check if value exists
					if (boxValues.Contains(val) == true)
					{
						string element = "(" + (row+1) + "," + (col+1) + ")";
						if (inconsistentCells.Contains(element) == false)
							inconsistentCells.Add(element);
					}

					// add value to the list if it is not empty and the same value does not exist already
					else if (val.Equals(string.Empty) == false)
						boxValues.Add(val);
				}
			}
			boxValues.Clear(); // clear list
			
			// check 3x3 matrix no. 02
			for (int row = 0; row < 3; row ++)
			{
				for (int col = 3; col < 6; col++)
				{
					string val = sudokuGrid.GetValueAt(row, col);

					// check if value exists
					if (boxValues.Contains(val) == true)
					{
						string element = "(" + (row+1) + "," + (col+1) + ")";
						if (inconsistentCells.Contains(element) == false)
							inconsistentCells.Add(element);
					}
					else if (val.Equals(string.Empty) == false)
						boxValues.Add(val);
				}
			}
			boxValues.Clear(); // clear list
			
			// check 3x3 matrix no. 03
			for (int row = 0; row < 3; row ++)
			{
				for (int col = 6; col < 9; col++)
				{
					string val = sudokuGrid.GetValueAt(row, col);

					// check if value exists
					if (boxValues.Contains(val) == true)
					{
						string element = "(" + (row+1) + "," + (col+1) + ")";
						if (inconsistentCells.Contains(element) == false)
							inconsistentCells.Add(element);
					}
					else if (val.Equals(string.Empty) == false)
						boxValues.Add(val);
				}
			}
			boxValues.Clear(); // clear list
			
			// check 3x3 matrix no. 04
			for (int row = 3; row < 6; row ++)
			{
				for (int col = 0; col < 3; col++)
				{
					string val = sudokuGrid.GetValueAt(row, col);

					// check if value exists
					if (boxValues.Contains(val) == true)
					{
						string element = "(" + (row+1) + "," + (col+1) + ")";
						if (inconsistentCells.Contains(element) == false)
							inconsistentCells.Add(element);
					}
					else if (val.Equals(string.Empty) == false)
						boxValues.Add(val);
				}
			}
			boxValues.Clear(); // clear list
			
			// check 3x3 matrix no. 05
			for (int row = 3; row < 6; row ++)
			{
				for (int col = 3; col < 6; col++)
				{
					string val = sudokuGrid.GetValueAt(row, col);

					// check if value exists
					if (boxValues.Contains(val) == true)
					{
						string element = "(" + (row+1) + "," + (col+1) + ")";
						if (inconsistentCells.Contains(element) == false)
							inconsistentCells.Add(element);
					}
					else if (val.Equals(string.Empty) == false)
						boxValues.Add(val);
				}
			}
			boxValues.Clear(); // clear list

			// check 3x3 matrix no. 06
			for (int row = 3; row < 6; row ++)
			{
				for (int col = 6; col < 9; col++)
				{
					string val = sudokuGrid.GetValueAt(row, col);

					// check if value exists
					if (boxValues.Contains(val) == true)
					{
						string element = "(" + (row+1) + "," + (col+1) + ")";
						if (inconsistentCells.Contains(element) == false)
							inconsistentCells.Add(element);
					}
					else if (val.Equals(string.Empty) == false)
						boxValues.Add(val);
				}
			}
			boxValues.Clear(); // clear list
			
			// check 3x3 matrix no. 07
			for (int row = 6; row < 9; row ++)
			{
				for (int col = 0; col < 3; col++)
				{
					string val = sudokuGrid.GetValueAt(row, col);

					// check if value exists
					if (boxValues.Contains(val) == true)
					{
						string element = "(" + (row+1) + "," + (col+1) + ")";
						if (inconsistentCells.Contains(element) == false)
							inconsistentCells.Add(element);
					}
					else if (val.Equals(string.Empty) == false)
						boxValues.Add(val);
				}
			}
			boxValues.Clear(); // clear list
			
			// check 3x3 matrix no. 08
			for (int row = 6; row < 9; row ++)
			{
				for (int col = 3; col < 6; col++)
				{
					string val = sudokuGrid.GetValueAt(row, col);

					// check if value exists
					if (boxValues.Contains(val) == true)
					{
						string element = "(" + (row+1) + "," + (col+1) + ")";
						if (inconsistentCells.Contains(element) == false)
							inconsistentCells.Add(element);
					}
					else if (val.Equals(string.Empty) == false)
						boxValues.Add(val);
				}
			}
			boxValues.Clear(); // clear list
			
			// check 3x3 matrix no. 09
			for (int row = 6; row < 9; row ++)
			{
				for (int col = 6; col < 9; col++)
				{
					string val = sudokuGrid.GetValueAt(row, col);

					// check if value exists
					if (boxValues.Contains(val) == true)
					{
						string element = "(" + (row+1) + "," + (col+1) + ")";
						if (inconsistentCells.Contains(element) == false)
							inconsistentCells.Add(element);
					}
					else if (val.Equals(string.Empty) == false)
						boxValues.Add(val);
				}
			}
			
			// ------------
			// check rows
			// ------------
			for (int row = 0; row < 9; row++)
			{
				// The row and column lists are cleared per unit. The box list is cleared after
				// each box.
				rowValues.Clear();

				for (int col = 0; col < 9; col ++)
				{
					string val = sudokuGrid.GetValueAt(row, col);
					// check if value exists
					if (rowValues.Contains(val) == true)
					{
						string element = "(" + (row+1) + "," + (col+1) + ")";
						if (inconsistentCells.Contains(element) == false)
							inconsistentCells.Add(element);
					}
					else if (val.Equals(string.Empty) == false)
						rowValues.Add(val);
				}
			} // next row
			
			// ------------
			// check columns
			// ------------
			for (int col = 0; col < 9; col++)
			{
				colValues.Clear();

				for (int row = 0; row < 9; row ++)
				{
					string val = sudokuGrid.GetValueAt(row, col);
					// check if value exists
					if (colValues.Contains(val) == true)
					{
						string element = "(" + (row+1) + "," + (col+1) + ")";
						if (inconsistentCells.Contains(element) == false)
							inconsistentCells.Add(element);
					}
					else if (val.Equals(string.Empty) == false)
						colValues.Add(val);
				}
			} // next column
			
			// -------------
			// solutions are consistent if no redundant cells were found
			// -------------
			return (inconsistentCells.Count == 0);
		}
		
		/// <summary>
		/// Check if there are values for each cell in the grid
		/// </summary>
		protected bool IsDone()
		{
			for (int i = 0; i < 9; i++)
			{
				for(int j = 0; j < 9; j++)
				{
					if (sudokuGrid.GetValueAt(i,j).Equals(string.Empty) == true)
						return false;
				}
			}
			
			// Guessing can fill every cell and still repeat a digit, so a full grid only counts as
			// done when it also passes the consistency check.
			return IsGridConsistent();
		}

		/// <summary>
		/// Get the alternative candidates 
		/// </summary>
		protected ArrayList GetSolutionCandidates(int myrow, int mycol)
		{
			// The result is the digits 1..9 that appear in none of the cell's box, row or column,
			// in ascending order. For a filled cell, its own value is among those excluded.
			ArrayList box = new ArrayList();
			ArrayList col = new ArrayList();
			ArrayList row = new ArrayList();
			ArrayList candidates = new ArrayList();
			
			// calc box coordinates
			if ((myrow < 3) && (mycol < 3)) // upper left
			{
				for (int i = 0; i < 3; i++)
				{
					for (int j = 0; j < 3; j++)
					{
						string found = sudokuGrid.GetValueAt(i,j);
						if (found.Equals(string.Empty) == false)
							box.Add(found);
					}
				}
			}
			else if ((myrow < 3) && ((mycol >= 3) && (mycol < 6))) // upper middle
			{
				for (int i = 0; i < 3; i++)
				{
					for (int j = 3; j < 6; j++)
					{
						string found = sudokuGrid.GetValueAt(i,j);
						if (found.Equals(string.Empty) == false)
							box.Add(found);
					}
				}
			}
			else if ((myrow < 3) && (mycol >= 6)) // upper right
			{
				for (int i = 0; i < 3; i++)
				{
					for (int j = 6; j < 9; j++)
					{
						string found = sudokuGrid.GetValueAt(i,j);
						if (found.Equals(string.Empty) == false)
							box.Add(found);
					}
				}
			}
			else if (((myrow >= 3) && (myrow < 6)) && (mycol < 3)) // middle left
			{
				for (int i = 3; i < 6; i++)
				{
					for (int j = 0; j < 3; j++)
					{
						string found = sudokuGrid.GetValueAt(i,j);
						if (found.Equals(string.Empty) == false)
							box.Add(found);
					}
				}
			}
			else if (((myrow >= 3) && (myrow < 6)) && ((mycol >= 3) && (mycol < 6))) // middle the middle
			{
				for (int i = 3; i < 6; i++)
				{
					for (int j = 3; j < 6; j++)
					{
						string found = sudokuGrid.GetValueAt(i,j);
						if (found.Equals(string.Empty) == false)
							box.Add(found);
					}
				}
			}
			else if (((myrow >= 3) && (myrow < 6)) && (mycol >= 6)) // middle right
			{
				for (int i = 3; i < 6; i++)
				{
					for (int j = 6; j < 9; j++)
					{
						string found = sudokuGrid.GetValueAt(i,j);
						if (found.Equals(string.Empty) == false)
							box.Add(found);
					}
				}
			}
			else if ((myrow >= 6) && (mycol < 3))  // down left
			{
				for (int i = 6; i < 9; i++)
				{
					for (int j = 0; j < 3; j++)
					{
						string found = sudokuGrid.GetValueAt(i,j);
						if (found.Equals(string.Empty) == false)
							box.Add(found);
					}
				}
			}
			else if ((myrow >= 6) && ((mycol >= 3) && (mycol < 6)))  // down middle
			{
				for (int i = 6; i < 9; i++)
				{
					for (int j = 3; j < 6; j++)
					{
						string found = sudokuGrid.GetValueAt(i,j);
						if (found.Equals(string.Empty) == false)
							box.Add(found);
					}
				}
			}
			else if ((myrow >= 6) && (mycol >= 6))  // down right
			{
				for (int i = 6; i < 9; i++)
				{
					for (int j = 6; j < 9; j++)
					{
						string found = sudokuGrid.GetValueAt(i,j);
						if (found.Equals(string.Empty) == false)
							box.Add(found);
					}
				}
			}
				
			// add the values in the same row to the list
			for (int i = 0; i < 9; i++)
			{
				string foundrow = sudokuGrid.GetValueAt(myrow, i);
				if (foundrow.Equals(string.Empty) == false)
					row.Add(foundrow);
			}
			
			// add the values in the same column to the list
			for (int i = 0; i < 9; i++)
			{
				string foundcol = sudokuGrid.GetValueAt(i, mycol);
				if (foundcol.Equals(string.Empty) == false)
					col.Add(foundcol);
			}
			
			// calc alternative values
			for (int i = 1; i <= 9; i++)
			{
				string val = i.ToString();
				if ((box.Contains(val) == false) && (row.Contains(val) == false) && (col.Contains(val) == false))
					candidates.Add(val);
			}
			return candidates;
		}
		
		/// <summary>
		/// Resolve possible candidates for all solution candidate positions in the grid
		/// </summary>
		protected virtual void ResolvePossibleCandidates()
		{
			// need to work with temporary values until all steps in this cycle 
			// are done
			for (int i = 0; i < 9; i++)
			{
				for(int j = 0; j < 9; j++)
				{
					// Filled cells get null rather than an empty list. The count and scan methods
					// test for null to skip them.
					if (sudokuGrid.GetValueAt(i,j).Equals(string.Empty) == true)
					{
						// get candidates and display them
						tempGridValues[i,j] = GetSolutionCandidates(i, j);
						sudokuGrid.ShowCandidates(i, j, tempGridValues[i,j]);
					}
					else
						tempGridValues[i,j] = null;
				}
			}
		}
		
		/// <summary>
		/// Count number of occurences for a number in one row
		/// </summary>
		protected int CountOccurencesInRow(int number, int row)
		{
			int count = 0;
			
			for (int i = 0; i < 9; i++)
			{
				if (tempGridValues[row,i] != null)
				{
					// Entries are always the digit strings from GetSolutionCandidates, so the
					// conversion yields 1..9.
					foreach (string val in tempGridValues[row,i])
					{
						if (Convert.ToInt32(val) == number)
							count ++;
					}
				}
			}
			
			return count;
		}
		
		/// <summary>
		/// Count number of occurences for a number in one column
		/// </summary>
		protected int CountOccurencesInCol(int number, int col)
		{
			int count = 0;
			
			for (int i = 0; i < 9; i++)
			{
				if (tempGridValues[i,col] != null)
				{
					foreach (string val in tempGridValues[i,col])
					{
						if (Convert.ToInt32(val) == number)
							count ++;
					}
				}
			}
			
			return count;
		}
		
		/// <summary>
		/// Count number of occurences for a number in one box
		/// </summary>
		protected int CountOccurencesInBox(int number, int beginrow, int endrow, int begincol, int endcol)
		{
			int count = 0;
			
			for (int i = beginrow; i < endrow; i ++)
			{
				for (int j = begincol; j < endcol; j++)
				{
					if (tempGridValues[i,j] != null)
					{
						foreach (string val in tempGridValues[i,j])
						{
							if (Convert.ToInt32(val) == number)
								count ++;
						}
					}
				}
			}
			
			return count;
		}
		
		/// <summary>
		/// Write a message to the log file
		/// </summary>
		/// <param name="message">Message text to write</param>
		protected void Log2File(string message)
		{
			if (writer != null)
			{
				try
				{
					writer.WriteLine(message);
					// Flushing after every line keeps the log complete up to the last step, even
					// if the program ends abruptly.
					writer.Flush();
				}
				catch (IOException e)
				{
					MessageBox.Show("Log message cannot be written:\n" + e.Message,
					                "Sudoku Solver",
					             MessageBoxButtons.OK,
					             MessageBoxIcon.Warning);
				}
			}
		}

		/// <summary>
		/// create snapshot of the current grid
		/// </summary>
		protected void DoGridSnapshot()
		{
			for (int i = 0; i < 9; i++)
			{
				for (int j = 0; j < 9; j++)
				{
					// Each cell is stored as "value:argb". The value is empty or a single digit
					// 1..9, which SolveStep has already checked, so it never contains ':' and the
					// split in RevertToGridSnapshot yields exactly two parts.
					snapshotValues[i,j]
						= sudokuGrid.GetValueAt(i,j) 
						+ ':' + sudokuGrid.GetColorAt(i,j).ToArgb().ToString();
				}
			}
		}
		
		/// <summary>
		/// go back to the snapshot created before
		/// </summary>
		protected void RevertToGridSnapshot()
		{
			for (int i = 0; i < 9; i++)
			{
				for (int j = 0; j < 9; j++)
				{
					// ToArgb is often negative for opaque colours, for example white gives -1.
					// Convert.ToInt32 accepts the leading '-', and FromArgb restores the same
					// colour.
					string[] valcol = snapshotValues[i,j].Split(':');
					sudokuGrid.SetValueAt(i, j,
					                      valcol[0],
					                      Color.FromArgb(Convert.ToInt32(valcol[1])));
				}
			}
		}

		/// <summary>
		/// Set a candidate value to the grid
		/// </summary>
		protected void SetCellCandidate(int myrow, int mycol, string myval)
		{
		    // Guessed digits are drawn in this colour, set apart from the green used for solved
		    // cells, so the user can see which values rest on a trial.
		    sudokuGrid.SetValueAt(myrow, mycol, myval, Color.FromArgb(255, 195, 34));
		}
		
		/// <summary>
		/// Set the solution value to the grid
		/// </summary>
		protected void SetCellSolution(int myrow, int mycol, string myval)
		{
			// set solved color
			sudokuGrid.SetValueAt(myrow, mycol, myval,Color.LightGreen);
			sudokuGrid.ClearCandidates(myrow, mycol);
			
			// recalc all candidates since this solution value might effect
			// other candidate solutions too
			ResolvePossibleCandidates();
		}

	}
}
