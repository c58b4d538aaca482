using System;

namespace Calsaria
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            new _06_CONFIG.frmChannelRegister().ShowDialog();
        }
    }
}
