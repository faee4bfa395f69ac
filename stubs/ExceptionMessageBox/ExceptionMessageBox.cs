// Stand-in for SQL Server's ExceptionMessageBox (Microsoft.ExceptionMessageBox.dll), which no
// package registry serves. It has only what VSDebug calls, and hands on to Windows Forms'
// MessageBox.
using System;
using System.Text;
using System.Windows.Forms;

namespace Microsoft.SqlServer.MessageBox
{
    /// <summary>
    /// Shows an exception and its inner exceptions in a modal box.
    /// </summary>
    public class ExceptionMessageBox
    {
        private readonly Exception mException;

        public ExceptionMessageBox(Exception exception)
        {
            mException = exception;
        }

        public string Caption { get; set; }

        /// <summary>
        /// Shows the box owned by owner, with the message of the exception and of each inner
        /// exception on its own line, and waits until it is closed.
        /// </summary>
        public DialogResult Show(IWin32Window owner)
        {
            StringBuilder text = new StringBuilder();
            for (Exception e = mException; e != null; e = e.InnerException)
            {
                text.AppendLine(e.Message);
            }
            return System.Windows.Forms.MessageBox.Show(owner, text.ToString(), Caption);
        }
    }
}
