// Working replacement for the maker's OBMENO_Sprache library, which is not part of this project:
// the members that OBMENO-Pilot calls, written from their callers. The flags are blank placeholders.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using aldenor.Language;

namespace OBMENO_Sprache
{
    /// <summary>A language that the interface offers.</summary>
    public class Land
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public eAldenorLanguage AldenorLanguage { get; set; }
        /// <summary>The flag, 64 pixels square.</summary>
        public Image Bild_64 { get; } = new Bitmap(64, 64);
    }

    /// <summary>The current language, chosen by its code.</summary>
    public class FRM_Sprache
    {
        internal static readonly List<Land> Laender = new List<Land>
        {
            new Land { Code = "de-DE", Name = "Deutsch", AldenorLanguage = eAldenorLanguage.Deutsch },
            new Land { Code = "en-GB", Name = "English", AldenorLanguage = eAldenorLanguage.Englisch },
        };

        public Land aktuellesLand { get; private set; } = Laender[0];

        /// <summary>Selects the language with this code; an unknown code selects German.</summary>
        public string Code
        {
            get { return aktuellesLand.Code; }
            set { aktuellesLand = Laender.Find(l => l.Code == value) ?? Laender[0]; }
        }
    }

    /// <summary>A dialog that shows the flags; a click picks that language.</summary>
    public class FRM_Flaggen : Form
    {
        public enum Bildformate
        {
            gross,
        }

        /// <summary>The picked language; the current one until a flag is clicked.</summary>
        public Land neueLaendereinstellung { get; private set; }

        /// <summary>The caller's flag bAlle is kept for its signature; every language is offered.</summary>
        public FRM_Flaggen(FRM_Sprache clSprache, bool bAlle, Point clLocation, Bildformate eFormat)
        {
            neueLaendereinstellung = clSprache.aktuellesLand;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.Manual;
            Location = clLocation;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            FlowLayoutPanel clPanel = new FlowLayoutPanel { AutoSize = true };
            foreach (Land clLand in FRM_Sprache.Laender)
            {
                Button clButton = new Button { Image = clLand.Bild_64, Text = clLand.Name, TextImageRelation = TextImageRelation.ImageAboveText, Size = new Size(96, 96) };
                clButton.Click += (sender, e) => { neueLaendereinstellung = clLand; DialogResult = DialogResult.OK; };
                clPanel.Controls.Add(clButton);
            }
            Controls.Add(clPanel);
        }
    }
}
