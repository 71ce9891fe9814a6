/*
 * Builds the display model for one program tile and binds it as the DataContext. For a given
 * program, GetInfo collects the image pack URI, the install path from the user settings, the
 * version text with an installed flag, and whether a newer version is available. The newer-version
 * check reads the csVersion field left by GetVersionText. For the store-installed program, the
 * path, version and package details come from Get-AppxPackage output read through a hidden
 * PowerShell process. A click on the inner button is re-raised as this control's own Click event.
 */
using obmeno.VersionControl;
using OBMENOMessageBoxen;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GalvoNix
{
    /// <summary>
    /// Interaction logic for GalvoNix_Button.xaml
    /// </summary>
    public partial class GalvoNix_Button : UserControl
    {
        #region Public-Variable
        public Programm.clProgramm Programm = new Programm.clProgramm();
        /// <summary>
        /// Version string without the label, set by GetVersionText and read by GetNewVersion; it
        /// stays empty when the program file does not exist.
        /// </summary>
        private string csVersion = string.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// Placeholder tile with no program: disabled, with no version text and no new-version
        /// flag.
        /// </summary>
        public GalvoNix_Button()
        {
            this.Programm.Version = string.Empty;
            this.Programm.NewVersion = false;
            this.Programm.IsEnabled = false;
            this.Programm.MyImage = new Image(); // default Image: Transparent 
            this.Programm.Programm = GalvoNix.Programm.eProgramm.None;
            this.Programm.FilePath = string.Empty;
            this.InitializeComponent();
            this.DataContext = Programm;
        }
        /// <summary>
        /// Computes all program data up front, so construction blocks until any PowerShell calls
        /// for that program have finished.
        /// </summary>
        public GalvoNix_Button(Programm.eProgramm _eProgramm)
        {
            this.Programm = GetInfo(_eProgramm);
            this.InitializeComponent();
            this.DataContext = Programm;
        }
        #endregion

        #region Methodes
        private Programm.clProgramm GetInfo(Programm.eProgramm _eProgramm)
        {
            bool _IsInstall = false;
            Programm.clProgramm _clProgramm = new Programm.clProgramm();
            _clProgramm.Programm = _eProgramm;
            _clProgramm.csImage = GetImage(_eProgramm);
            _clProgramm.FilePath = GetInstallPath(_eProgramm);
            // Must run before GetNewVersion, because it sets the csVersion field that the check
            // uses.
            _clProgramm.Version = GetVersionText(_clProgramm.FilePath, out _IsInstall);
            _clProgramm.IsEnabled = _IsInstall;
            _clProgramm.NewVersion = GetNewVersion(_eProgramm, _clProgramm.Version);
            return _clProgramm;
        }
        /// <summary>
        /// Maps each program to an image inside the application's resources; None and unknown
        /// values get an empty string.
        /// </summary>
        private string GetImage(Programm.eProgramm _eProgramm)
        {
            switch (_eProgramm)
            {
                case GalvoNix.Programm.eProgramm.None:
                    return string.Empty;

                case GalvoNix.Programm.eProgramm.AMA:
                    return "pack://application:,,,/OBMENO-Pilot;component/Images/Programme/OBMENO-AMA.png";

                case GalvoNix.Programm.eProgramm.Navi:
                    return "pack://application:,,,/OBMENO-Pilot;component/Images/Programme/OBMENO-NAVI.png";

                case GalvoNix.Programm.eProgramm.Geo:
                    return "pack://application:,,,/OBMENO-Pilot;component/Images/Programme/OBMENO-GEO.png";

                case GalvoNix.Programm.eProgramm.Cad:
                    return "pack://application:,,,/OBMENO-Pilot;component/Images/Programme/OBMENO-CAD.png";

                case GalvoNix.Programm.eProgramm.Planmanager:
                    return "pack://application:,,,/OBMENO-Pilot;component/Images/Programme/Logo_3DPM.png";

                case GalvoNix.Programm.eProgramm.Basis:
                    return "pack://application:,,,/OBMENO-Pilot;component/Images/Programme/OBMENO-BASIS.png";

                case GalvoNix.Programm.eProgramm.Lokalisierung:
                    return "pack://application:,,,/OBMENO-Pilot;component/Images/Programme/OBMENO-LOC.png";

                case GalvoNix.Programm.eProgramm.Konvert:
                    return "pack://application:,,,/OBMENO-Pilot;component/Images/Programme/OBMENO-CONV.png";

                case GalvoNix.Programm.eProgramm.PAL:
                    return "pack://application:,,,/OBMENO-Pilot;component/Images/Programme/OBMENO-PAL.png";

                case GalvoNix.Programm.eProgramm.VA:
                    return "pack://application:,,,/OBMENO-Pilot;component/Images/Programme/OBMENO-VA.png";

                case GalvoNix.Programm.eProgramm.Bauhelfer:
                    return "pack://application:,,,/OBMENO-Pilot;component/Images/Programme/OBMENO-CleverX.png";

                case GalvoNix.Programm.eProgramm.Smart:
                    return "pack://application:,,,/OBMENO-Pilot;component/Images/Programme/OBMENO-Smart.png";

                case GalvoNix.Programm.eProgramm.HoBa_Editor:
                    return "pack://application:,,,/OBMENO-Pilot;component/Images/Programme/OBMENO-HoBa-Editor.png";

                case GalvoNix.Programm.eProgramm.VP:
                    return "pack://application:,,,/OBMENO-Pilot;component/Images/Programme/OBMENO-VP.png";

                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Returns the configured path, preferring an alternative file when it exists: Planmanager3
        /// over Planmanager and Smart64 over Smart. For Bauhelfer the Cleverle path is used,
        /// searched for and saved when missing, before falling back to Bauhelfer.
        /// </summary>
        private string GetInstallPath(Programm.eProgramm _eProgramm)
        {
            switch (_eProgramm)
            {
                case GalvoNix.Programm.eProgramm.None:
                    return string.Empty;

                case GalvoNix.Programm.eProgramm.AMA:
                    return GalvoNix.App.m_clUserConfig.Settings.AMA;

                case GalvoNix.Programm.eProgramm.Navi:
                    return GalvoNix.App.m_clUserConfig.Settings.Navi;

                case GalvoNix.Programm.eProgramm.Geo:
                    return GalvoNix.App.m_clUserConfig.Settings.Geo;

                case GalvoNix.Programm.eProgramm.Cad:
                    return GalvoNix.App.m_clUserConfig.Settings.Cad;

                case GalvoNix.Programm.eProgramm.Planmanager:
                    if (File.Exists(GalvoNix.App.m_clUserConfig.Settings.Planmanager3)) return GalvoNix.App.m_clUserConfig.Settings.Planmanager3;
                    return GalvoNix.App.m_clUserConfig.Settings.Planmanager;

                case GalvoNix.Programm.eProgramm.Basis:
                    return GalvoNix.App.m_clUserConfig.Settings.Basis;

                case GalvoNix.Programm.eProgramm.Lokalisierung:
                    return GalvoNix.App.m_clUserConfig.Settings.Local;

                case GalvoNix.Programm.eProgramm.Konvert:
                    return GalvoNix.App.m_clUserConfig.Settings.Konvert;

                case GalvoNix.Programm.eProgramm.PAL:
                    return GalvoNix.App.m_clUserConfig.Settings.PAL;

                case GalvoNix.Programm.eProgramm.VA:
                    return GalvoNix.App.m_clUserConfig.Settings.VA;

                case GalvoNix.Programm.eProgramm.Bauhelfer:
                    if (File.Exists(GalvoNix.App.m_clUserConfig.Settings.Cleverle)) return GalvoNix.App.m_clUserConfig.Settings.Cleverle;
                    // The search stores the found path in Settings.Cleverle, so returning that
                    // setting returns the found file.
                    if (!string.IsNullOrEmpty(SearchAndSavePath_Cleverle())) return GalvoNix.App.m_clUserConfig.Settings.Cleverle;
                    return GalvoNix.App.m_clUserConfig.Settings.Bauhelfer;

                case GalvoNix.Programm.eProgramm.Smart:
                    if (File.Exists(GalvoNix.App.m_clUserConfig.Settings.Smart64)) return GalvoNix.App.m_clUserConfig.Settings.Smart64;
                    return GalvoNix.App.m_clUserConfig.Settings.Smart;

                case GalvoNix.Programm.eProgramm.HoBa_Editor:
                    return GalvoNix.App.m_clUserConfig.Settings.HoBa_Editor;

                case GalvoNix.Programm.eProgramm.VP:
                    return GalvoNix.App.m_clUserConfig.Settings.VP;

                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Reads the package install location and looks only at the top level of each matched
        /// folder for a file named exactly Cleverle.exe. The first hit is saved into the user
        /// settings and written out; otherwise the result is empty.
        /// </summary>
        private string SearchAndSavePath_Cleverle()
        {
            // Get Path of Installed Programm
            string csResult = this.RunPowerShell("Get-AppxPackage 6eeae1fd-aa1b-4aad-a077-ece61547aa0f | Select InstallLocation");
            // The capture runs from "C:" to the end of its line, so only locations on drive C are
            // found and each line yields one path.
            string csPattern = @"(?<Cleverle>(C:.*))";
            Regex rx = new Regex(csPattern);
            MatchCollection mc = rx.Matches(csResult);
            foreach (Match ma in mc)
            {
                foreach (string file in Directory.GetFiles(ma.Result("${Cleverle}")))
                {
                    if (Path.GetFileName(file) == "Cleverle.exe")
                    {
                        GalvoNix.App.m_clUserConfig.Settings.Cleverle = file;
                        GalvoNix.App.m_clUserConfig.SerializeXML();
                        return file;
                    }
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Runs the command hidden, passing its text as powershell.exe arguments, and returns the
        /// trimmed standard output. ReadToEnd blocks until the process closes its output, and
        /// standard error is not captured.
        /// </summary>
        private string RunPowerShell(string _Command)
        {
            ProcessStartInfo _ProcInfo;
            _ProcInfo = new ProcessStartInfo();
            _ProcInfo.FileName = "powershell.exe";
            _ProcInfo.Arguments = _Command;
            _ProcInfo.UseShellExecute = false;
            _ProcInfo.RedirectStandardOutput = true;
            _ProcInfo.CreateNoWindow = true;
            Process _p = new Process();
            _p.StartInfo = _ProcInfo;
            _p.Start();

            string csResult = _p.StandardOutput.ReadToEnd();
            _p.Dispose();
            csResult = csResult.Trim();
            return csResult;
        }
        /// <summary>
        /// The installed flag is true exactly when the file exists; the text is the translated
        /// version label plus the version, or the not-installed text otherwise.
        /// </summary>
        private string GetVersionText(string _FilePath, out bool _IsInstall)
        {
            _IsInstall = false;
            string _csTranslate = App.m_cl_gltcLanguageSettings.Translate("txt_Version", "Fehler");
            if (File.Exists(_FilePath))
            {
                // A path containing "Clever" (case-sensitive) is treated as the store package,
                // whose version comes from PowerShell rather than from file resources.
                if (_FilePath.Contains("Clever"))
                {
                    // Get Version of Installed Programm
                    string csResult = this.RunPowerShell("Get-AppxPackage 6eeae1fd-aa1b-4aad-a077-ece61547aa0f | Select Version");
                    string csPattern = @"(?<Version>(\d*\.\d*\.\d*\.\d*))";
                    Regex rx = new Regex(csPattern);
                    MatchCollection mc = rx.Matches(csResult);
                    foreach (Match ma in mc)
                    {
                        csVersion = ma.Result("${Version}");
                    }
                    _IsInstall = true;
                    return _csTranslate + csVersion;
                }
                else
                {
                    FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(_FilePath);
                    // If the file has no version resource, FileVersion is null and the text is
                    // just the label.
                    csVersion = myFileVersionInfo.FileVersion;
                    _IsInstall = true;
                    return _csTranslate + myFileVersionInfo.FileVersion;
                }
            }
            else
            {
                _IsInstall = false;
                return App.m_cl_gltcLanguageSettings.Translate("txt_NichtInstalliert", "Fehler");
            }
        }
        /// <summary>
        /// Maps the program to a product name for CL_Check; Smart, HoBa_Editor, VP, None and
        /// unknown values have no name and return false, as does an empty csVersion.
        /// </summary>
        private bool GetNewVersion(Programm.eProgramm _eProgramm, string _csVersion)
        {
            string csName = string.Empty;
            switch (_eProgramm)
            {
                case GalvoNix.Programm.eProgramm.None:
                    csName = string.Empty;
                    break;

                case GalvoNix.Programm.eProgramm.AMA:
                    csName = "OBMENO-AMA";
                    break;

                case GalvoNix.Programm.eProgramm.Navi:
                    csName = "OBMENO-Navi";
                    break;

                case GalvoNix.Programm.eProgramm.Geo:
                    csName = "OBMENO-Geo";
                    break;

                case GalvoNix.Programm.eProgramm.Cad:
                    csName = "OBMENO-Cad";
                    break;

                case GalvoNix.Programm.eProgramm.Planmanager:
                    csName = "3D-Planmanager";
                    break;

                case GalvoNix.Programm.eProgramm.Basis:
                    csName = "OBMENO-Basis";
                    break;

                case GalvoNix.Programm.eProgramm.Lokalisierung:
                    csName = "OBMENO-Lokalisierung";
                    break;

                case GalvoNix.Programm.eProgramm.Konvert:
                    csName = "OBMENO-Convert";
                    break;

                case GalvoNix.Programm.eProgramm.PAL:
                    csName = "OBMENO-PAL";
                    break;

                case GalvoNix.Programm.eProgramm.VA:
                    csName = "OBMENO-VA";
                    break;

                case GalvoNix.Programm.eProgramm.Bauhelfer:
                    csName = "OBMENO-Bauhelfer";
                    break;

                default:
                    csName = string.Empty;
                    break;
            }
            if (string.IsNullOrEmpty(csName) || string.IsNullOrEmpty(csVersion))
                return false;
            else
            {
                Produkt _clCurrent = new Produkt();
                _clCurrent.Name = csName;
                return obmeno.VersionControl.CL_Check.NewVersion(_clCurrent, csVersion, GalvoNix_Main.m_bSWPVGültig);
            }
        }
        /// <summary>
        /// Only Bauhelfer has a package name; for any other value, the commands below run
        /// Get-AppxPackage without a name filter.
        /// </summary>
        public string Get_WindowsApp_Name(Programm.eProgramm _e_Programm)
        {
            switch (_e_Programm)
            {
                case GalvoNix.Programm.eProgramm.Bauhelfer:
                    return "6eeae1fd-aa1b-4aad-a077-ece61547aa0f";
            }
            return string.Empty;
        }
        public string Get_WindowsApp_PackageFamilyName(Programm.eProgramm _e_Programm)
        {
            string csResult = this.RunPowerShell("Get-AppxPackage " + Get_WindowsApp_Name(_e_Programm) + " | Select PackageFamilyName");
            // Takes the last line of the table output, which after the trim in RunPowerShell is
            // the value row below the header and dashes.
            csResult = csResult.Split('\n').Last();
            return csResult;
        }
        public string Get_WindowsApp_ApplicationID(Programm.eProgramm _e_Programm)
        {
            // Returns the raw id text; if the manifest lists several applications, their ids come
            // back on separate lines.
            string csResult = this.RunPowerShell("(Get-AppxPackage -Name " + Get_WindowsApp_Name(_e_Programm) + " | Get-AppxPackageManifest).package.applications.application.id");
            return csResult;
        }
        public string Get_WindowsApp_InstallLocation(Programm.eProgramm _e_Programm)
        {
            // Get Path of Installed Programm
            string csResult = this.RunPowerShell("Get-AppxPackage " + Get_WindowsApp_Name(_e_Programm) + " | Select InstallLocation");
            csResult = csResult.Split('\n').Last();
            return csResult;
        }
        public string Get_WindowsApp_AppUserModelId(Programm.eProgramm _e_Programm)
        {
            // Joins family name, "!" and application id, the form Windows uses as an application
            // user model ID.
            string csResult = Get_WindowsApp_PackageFamilyName(_e_Programm) + "!" + Get_WindowsApp_ApplicationID(_e_Programm);
            return csResult;
        }
        #endregion

        #region Event-Areas
        /// <summary>
        /// The one and only event declared by the UserControl.
        /// </summary>
        public event RoutedEventHandler Click;

        private void onButtonClick(object sender, RoutedEventArgs e)
        {
            // Re-raised with this control as sender, so subscribers see the GalvoNix_Button rather
            // than the inner Button.
            if (Click != null)
            {
                Click(this, e);
            }
        }
        /// <summary>
        /// Loads the image lazily the first time the control becomes visible while MyImage is null,
        /// converting the pack URI in csImage. A non-null MyImage, such as the one the default
        /// constructor sets, is left untouched.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true) // IsVisible
            {
                if (this.Programm.MyImage == null)
                {
                    this.Programm.MyImage = new Image();
                    this.Programm.MyImage.Source = new ImageSourceConverter().ConvertFromString(this.Programm.csImage) as ImageSource;
                }
            }
        }
        #endregion
    }
}
