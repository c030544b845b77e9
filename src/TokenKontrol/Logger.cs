/*
 * Appends timestamped lines to a memo control, moving calls from other threads onto its UI thread
 * and scrolling to the newest line.
 */
using DevExpress.XtraEditors;
using System;

namespace TokenKontrol
{
    public class Logger
    {
        private readonly MemoEdit _logMemoEdit;

        public Logger(MemoEdit logMemoEdit)
        {
            _logMemoEdit = logMemoEdit;
        }

        public void LogMessage(string message)
        {
            if (_logMemoEdit.InvokeRequired)
            {
                // Re-runs this method on the thread that owns the control, and Invoke waits until
                // it finishes.
                _logMemoEdit.Invoke(new Action(() => LogMessage(message)));
                return;
            }

            _logMemoEdit.Text += DateTime.Now.ToString("[HH:mm:ss] ") + message +
                                Environment.NewLine;
            _logMemoEdit.SelectionStart = _logMemoEdit.Text.Length;
            _logMemoEdit.ScrollToCaret();
        }
    }
}
