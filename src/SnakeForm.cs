using System.Windows.Forms;

namespace Snake
{
    class SnakeForm : Form
    {
        public bool MenuOpen { get; private set; } = true;
        public Facing NextSnakeFacing { get; private set; }

        public void SelectDir(Facing facing) { }
        public void TogglePause() { }
        public void MenuLeft() { }
        public void MenuRight() { }
        public void MenuUp() { }
        public void MenuDown() { }
        public new void Select() { }
    }
}
