// Working replacement for the maker's OBMENOMessageBoxen library, which is not part of this
// project: the message box that OBMENO-Pilot calls, written from its callers.
using System.Drawing;
using System.Windows.Forms;

namespace OBMENOMessageBoxen
{
    public enum MsgTitle
    {
        Information,
        Success,
        Warning,
        Hinweis,
    }

    public enum ButLayout
    {
        OK,
        YesNo,
        btnOKAbbr,
    }

    /// <summary>A message with a title and buttons, at the given place and size (Point 0,0: centred).</summary>
    public class ObmenoMessageBox : Form
    {
        public ObmenoMessageBox(MsgTitle eTitle, ButLayout eButtons, string csText, Point clLocation, Size clSize)
        {
            Text = eTitle == MsgTitle.Success ? "Erfolg" : eTitle == MsgTitle.Warning ? "Warnung" : eTitle.ToString();
            Size = clSize;
            StartPosition = clLocation.IsEmpty ? FormStartPosition.CenterScreen : FormStartPosition.Manual;
            Location = clLocation;
            FlowLayoutPanel clButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            if (eButtons == ButLayout.YesNo)
            {
                clButtons.Controls.Add(new Button { Text = "Nein", DialogResult = DialogResult.No });
                clButtons.Controls.Add(new Button { Text = "Ja", DialogResult = DialogResult.Yes });
            }
            else
            {
                if (eButtons == ButLayout.btnOKAbbr)
                    clButtons.Controls.Add(new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel });
                clButtons.Controls.Add(new Button { Text = "OK", DialogResult = DialogResult.OK });
            }
            Controls.Add(new Label { Text = csText, Dock = DockStyle.Fill, Padding = new Padding(20), Font = new Font(Font.FontFamily, 14) });
            Controls.Add(clButtons);
        }
    }
}
