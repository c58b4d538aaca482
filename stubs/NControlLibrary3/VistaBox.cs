// Stand-in for NControlLibrary3's VistaBox (the outside library can't be had here): only the members the program calls.
using System.Drawing;
using System.Windows.Forms;

namespace NControlLibrary3.VistaControls
{
    public class VistaBox : TextBox
    {
        /// <summary>
        /// Lets only digits be typed; InputDecimalPoint, InputMinus and InputPlus also let '.', '-' and '+' through.
        /// </summary>
        public bool InputNumber { get; set; }
        public bool InputDecimalPoint { get; set; }
        public bool InputMinus { get; set; }
        public bool InputPlus { get; set; }
        public bool InputAutoComma { get; set; }
        public bool InputRequire { get; set; }
        public string TextDefault { get; set; }

        /// <summary>
        /// Enter moves the focus to the next control.
        /// </summary>
        public bool fnSetEnterToTabTF { get; set; }

        /// <summary>
        /// The back colour changes while the box has the focus.
        /// </summary>
        public bool SetBackColorChange { get; set; }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            char c = e.KeyChar;
            if (this.InputNumber && !char.IsControl(c) && !char.IsDigit(c)
                && !(this.InputDecimalPoint && c == '.') && !(this.InputMinus && c == '-') && !(this.InputPlus && c == '+'))
            {
                e.Handled = true;
            }
            base.OnKeyPress(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (this.fnSetEnterToTabTF && e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                this.Parent.SelectNextControl(this, true, true, true, true);
            }
            base.OnKeyDown(e);
        }

        protected override void OnEnter(System.EventArgs e)
        {
            if (this.SetBackColorChange)
            {
                this.BackColor = Color.LightYellow;
            }
            base.OnEnter(e);
        }

        protected override void OnLeave(System.EventArgs e)
        {
            if (this.SetBackColorChange)
            {
                this.BackColor = SystemColors.Window;
            }
            base.OnLeave(e);
        }
    }
}
