// Stand-in for DevExpress.XtraEditors.MemoEdit (DevExpress is not served here): a multi-line,
// read-only, scrolling WinForms TextBox. Logger uses only what TextBox already has.
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class MemoEdit : TextBox
    {
        public MemoEdit()
        {
            Multiline = true;
            ReadOnly = true;
            ScrollBars = ScrollBars.Vertical;
        }
    }
}
