using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Snake
{
    class SnakeForm : Form
    {
        private const int Cells = 20, CellSize = 20;

        /// <summary>
        /// One cell's move for each Facing, in the enum's order.
        /// </summary>
        private static readonly Size[] Steps = { new Size(0, -1), new Size(0, 1), new Size(-1, 0), new Size(1, 0) };

        private readonly Random Random = new Random();
        private readonly Timer Timer = new Timer { Interval = 100 };

        // Head first; it stays after a game ends, so the menu can tell a lost game from the start.
        internal readonly List<Point> Body = new List<Point>();
        internal Point Food;
        internal int Score;
        internal bool Paused;
        internal int MenuRow;
        private Facing LastStep;

        public bool MenuOpen { get; private set; } = true;
        public Facing NextSnakeFacing { get; private set; }

        public SnakeForm()
        {
            Text = "Snake";
            ClientSize = new Size(Cells * CellSize, Cells * CellSize);
            DoubleBuffered = true;
            // The form repaints every frame, also in the menu and while paused, since SlimDX reads
            // the pads in each paint.
            Timer.Tick += (sender, e) =>
            {
                Step();
                Invalidate();
            };
            Timer.Start();
        }

        // Volume rows are left out when there is no sound to set.
        internal string[] MenuRows => Settings.IsXAudio2Enabled
            ? new[] { "Play", "Master volume", "Music volume", "Exit" }
            : new[] { "Play", "Exit" };

        internal void Step()
        {
            if (MenuOpen || Paused)
                return;
            Point head = Body[0] + Steps[(int)NextSnakeFacing];
            LastStep = NextSnakeFacing;
            // The tail leaves its cell in this step unless the food is eaten, and food never lies
            // on the body, so the tail's cell is free.
            if (head.X < 0 || head.Y < 0 || head.X >= Cells || head.Y >= Cells || Body.Take(Body.Count - 1).Contains(head))
            {
                MenuOpen = true;
                return;
            }
            Body.Insert(0, head);
            if (head == Food)
            {
                Score++;
                PlaceFood();
            }
            else
                Body.RemoveAt(Body.Count - 1);
        }

        private void PlaceFood()
        {
            List<Point> free = (from x in Enumerable.Range(0, Cells)
                                from y in Enumerable.Range(0, Cells)
                                where !Body.Contains(new Point(x, y))
                                select new Point(x, y)).ToList();
            Food = free[Random.Next(free.Count)];
        }

        private void NewGame()
        {
            Body.Clear();
            for (int i = 0; i < 3; i++)
                Body.Add(new Point(Cells / 2 - i, Cells / 2));
            LastStep = NextSnakeFacing = Facing.Right;
            Score = 0;
            Paused = false;
            MenuOpen = false;
            PlaceFood();
        }

        public void SelectDir(Facing facing)
        {
            // Opposite steps cancel out; turning back would run the head into the body.
            if (Steps[(int)facing] + Steps[(int)LastStep] != Size.Empty)
                NextSnakeFacing = facing;
        }

        public void TogglePause()
        {
            if (!MenuOpen)
                Paused = !Paused;
        }

        public void MenuUp() => MenuRow = Math.Max(0, MenuRow - 1);

        public void MenuDown() => MenuRow = Math.Min(MenuRows.Length - 1, MenuRow + 1);

        public void MenuLeft() => ChangeVolume(-0.1f);

        public void MenuRight() => ChangeVolume(0.1f);

        private void ChangeVolume(float change)
        {
            // Rounded to whole tenths, so ten steps reach 0 and 1 exactly.
            Func<float, float> volume = v => (float)Math.Max(0, Math.Min(1, Math.Round(v + change, 1)));
            if (MenuRows[MenuRow] == "Master volume")
                Settings.MasterVolume = volume(Settings.MasterVolume);
            if (MenuRows[MenuRow] == "Music volume")
                Settings.MusicVolume = volume(Settings.MusicVolume);
        }

        public new void Select()
        {
            if (MenuRows[MenuRow] == "Play")
                NewGame();
            if (MenuRows[MenuRow] == "Exit")
                Close();
        }

        /// <summary>
        /// Keys act as a pad's buttons. Taken here, before the form would use the arrows and Enter
        /// for focus and dialog keys.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Left:
                    if (MenuOpen) MenuLeft(); else SelectDir(Facing.Left);
                    return true;
                case Keys.Right:
                    if (MenuOpen) MenuRight(); else SelectDir(Facing.Right);
                    return true;
                case Keys.Up:
                    if (MenuOpen) MenuUp(); else SelectDir(Facing.Up);
                    return true;
                case Keys.Down:
                    if (MenuOpen) MenuDown(); else SelectDir(Facing.Down);
                    return true;
                case Keys.Enter:
                    if (MenuOpen) Select(); else TogglePause();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Raises Paint first, where SlimDX applies the volumes and reads the pads.
            base.OnPaint(e);
            e.Graphics.Clear(Color.Black);
            void Fill(Brush brush, Point cell) => e.Graphics.FillRectangle(brush, cell.X * CellSize, cell.Y * CellSize, CellSize - 1, CellSize - 1);
            Body.ForEach(cell => Fill(Brushes.LimeGreen, cell));
            if (Body.Count > 0)
                Fill(Brushes.Red, Food);

            List<string> lines = new List<string>();
            if (MenuOpen)
            {
                if (Body.Count > 0)
                    lines.Add("Game over: score " + Score);
                for (int i = 0; i < MenuRows.Length; i++)
                {
                    string row = MenuRows[i];
                    if (row == "Master volume")
                        row += " " + Math.Round(Settings.MasterVolume * 100) + "%";
                    if (row == "Music volume")
                        row += " " + Math.Round(Settings.MusicVolume * 100) + "%";
                    lines.Add((i == MenuRow ? "> " : "   ") + row);
                }
            }
            else
                lines.Add("Score " + Score + (Paused ? "  Paused" : ""));
            e.Graphics.DrawString(string.Join("\n", lines), Font, Brushes.White, 4, 4);
            e.Graphics.DrawString(Settings.IsXInputEnabled
                    ? "D-pad, sticks, A B X Y: steer, choose  Start: pause, select"
                    : "Arrows: steer, choose  Enter: pause, select",
                Font, Brushes.Gray, 4, ClientSize.Height - Font.Height - 4);
        }
    }
}
