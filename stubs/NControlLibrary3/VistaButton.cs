// Stand-in for NControlLibrary3's VistaButton (the outside library can't be had here): only the members the program calls.
using System.Drawing;
using System.Windows.Forms;

namespace NControlLibrary3.VistaControls
{
    public class VistaButton : Button
    {
        public enum ColorType { Blue }

        private ColorType buttonColorType;

        /// <summary>
        /// The colour of the button, by name.
        /// </summary>
        public ColorType ButtonColorType
        {
            get { return this.buttonColorType; }
            set
            {
                this.buttonColorType = value;
                this.BackColor = Color.FromName(value.ToString());
                this.ForeColor = Color.White;
            }
        }

        public int SetImageXGap { get; set; }
        public int SetImageYGap { get; set; }
        public int SetXGap { get; set; }
        public int SetYGap { get; set; }
    }
}
