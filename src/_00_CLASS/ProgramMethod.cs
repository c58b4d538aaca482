using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Calsaria._00_CLASS
{
    public static class ProgramMethod
    {
        /// <summary>
        /// Appends the time, the place and the exception to ErrorReport.txt beside the program.
        /// </summary>
        public static void WritErrorReport(string strPlace, Exception ex)
        {
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ErrorReport.txt"),
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + strPlace + Environment.NewLine + ex + Environment.NewLine + Environment.NewLine);
        }

        /// <summary>
        /// Shows the message in a small notice that closes itself after nSecond seconds.
        /// </summary>
        public static void ShowMsg(string strMsg, int nSecond)
        {
            using (Form frmMsg = new Form())
            using (Timer tmrClose = new Timer())
            {
                frmMsg.FormBorderStyle = FormBorderStyle.FixedSingle;
                frmMsg.ControlBox = false;
                frmMsg.ShowInTaskbar = false;
                frmMsg.StartPosition = FormStartPosition.CenterScreen;
                frmMsg.ClientSize = new Size(320, 80);
                frmMsg.Controls.Add(new Label { Text = strMsg, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
                tmrClose.Interval = nSecond * 1000;
                tmrClose.Tick += (sender, e) => frmMsg.Close();
                tmrClose.Start();
                frmMsg.ShowDialog();
            }
        }
    }
}
