/*
 * Starts the game by passing the form to SlimDX.Init before Application.Run, and calls
 * SlimDX.Shutdown once the message loop ends.
 */
using System;
using System.Windows.Forms;

namespace Snake
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            SnakeForm form = new SnakeForm();
            SlimDX.Init(form);
            Application.Run(form);
            SlimDX.Shutdown();
        }
    }
}
