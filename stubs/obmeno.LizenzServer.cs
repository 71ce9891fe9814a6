// Plain stand-in for the maker's licence server client, which is not part of this project. It
// reaches no server and refuses every licence.
using System;
using System.Windows.Forms;
using aldenor.Language;

namespace obmeno.LizenzServer.Model
{
    public enum eProgram
    {
        GalvoNix,
    }

    public enum eParentAssembly
    {
        Executing,
    }

    public sealed class LizenzServer_Model
    {
        public static LizenzServer_Model Instance { get; } = new LizenzServer_Model();

        /// <summary>Always false: no licence is granted.</summary>
        public bool Check_Lizenz(eProgram eProgram, Version clVersion, eAldenorLanguage eLanguage, eParentAssembly eParent)
        {
            return false;
        }
    }
}

namespace obmeno.LizenzServer.View
{
    /// <summary>The licence overview: shows that no licence was granted.</summary>
    public class LizenzOverview_View : Form
    {
        public LizenzOverview_View(eAldenorLanguage eLanguage)
        {
            Text = "Lizenz";
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(new Label
            {
                Text = eLanguage == eAldenorLanguage.Englisch ? "No licence has been granted." : "Es wurde keine Lizenz erteilt.",
                Dock = DockStyle.Fill,
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
            });
        }
    }
}
