using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace SudokuSolver.Tests
{
    /// <summary>
    /// The one main window of the test process, run on its own UI thread, with the game server
    /// stand-in started on a free port and reached through the http_proxy setting.
    /// </summary>
    public class GridFixture : IDisposable
    {
        public static readonly string StandIn = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "game_server.py");
        public MainGrid Grid;
        private Process server;

        public GridFixture()
        {
            int port = FreePort();
            server = Process.Start(new ProcessStartInfo("python3", "\"" + StandIn + "\" " + port) { UseShellExecute = false });
            for (int tries = 0; ; tries++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    break;
                }
                catch (SocketException)
                {
                    if (tries == 50)
                        throw;
                    Thread.Sleep(100);
                }
            }
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);

            ManualResetEvent shown = new ManualResetEvent(false);
            Thread ui = new Thread(() =>
            {
                Grid = new MainGrid();
                Grid.Shown += delegate { shown.Set(); };
                Application.Run(Grid);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            shown.WaitOne();
        }

        public void Dispose()
        {
            Grid.Invoke((Action)Grid.Close);
            server.Kill();
        }

        /// <summary>
        /// A port on this machine that nothing listens on.
        /// </summary>
        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Run(Action action)
        {
            Grid.Invoke(action);
        }

        public TextBox Cell(int row, int col)
        {
            return Grid.Controls.OfType<TextBox>().ElementAt(row * 9 + col);
        }

        public string Candidates(int row, int col)
        {
            return Grid.Controls.OfType<Label>().ElementAt(row * 9 + col).Text;
        }

        /// <summary>
        /// The grid as 81 characters row by row, "." for an empty cell.
        /// </summary>
        public string Values()
        {
            string values = "";
            Run(() =>
            {
                for (int i = 0; i < 81; i++)
                    values += Cell(i / 9, i % 9).Text == "" ? "." : Cell(i / 9, i % 9).Text;
            });
            return values;
        }

        /// <summary>
        /// Resets the grid with its button, then types the puzzle given as 81 characters.
        /// </summary>
        public void Type(string puzzle)
        {
            Click("Reset");
            Run(() =>
            {
                for (int i = 0; i < 81; i++)
                    Cell(i / 9, i % 9).Text = puzzle[i] == '.' ? "" : puzzle[i].ToString();
            });
        }

        /// <summary>
        /// Clicks the button with that text and returns the text of each message box that it
        /// opened, closing them.
        /// </summary>
        public ArrayList Click(string text)
        {
            return Shows(() => Grid.Controls.OfType<Button>().Single(b => b.Text == text).PerformClick());
        }

        public ArrayList Shows(Action action)
        {
            ArrayList messages = new ArrayList();
            Run(() =>
            {
                System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();
                closer.Interval = 50;
                closer.Tick += delegate
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != Grid).ToList())
                    {
                        messages.Add(box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                        box.Close();
                    }
                };
                closer.Start();
                action();
                closer.Stop();
            });
            return messages;
        }

        public static bool IsColor(TextBox cell, int red, int green, int blue)
        {
            return cell.BackColor.ToArgb() == Color.FromArgb(red, green, blue).ToArgb();
        }
    }

    [CollectionDefinition("grid")]
    public class GridCollection : ICollectionFixture<GridFixture>
    {
    }
}
