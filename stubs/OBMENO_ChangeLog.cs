// Plain stand-in for the maker's change-log dialog: the change log itself is not part of this
// project, so the dialog says so.
using System.Windows.Forms;

namespace OBMENO_ChangeLog
{
    public class FRM_ChangeLog : Form
    {
        public FRM_ChangeLog(string csLanguage)
        {
            Text = "Change-Log";
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(new Label
            {
                Text = csLanguage.StartsWith("en") ? "The change log is not part of this installation." : "Das Änderungsprotokoll ist nicht Teil dieser Installation.",
                Dock = DockStyle.Fill,
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
            });
        }
    }
}
