/*
 * Runs a tray-resident console window that starts an external pilot program for chosen Windows
 * accounts. The constructor builds the tray icon and calls StartPilot, which loads or creates the
 * XML config, applies its startup mode and makes a first launch attempt. Afterwards RunGalvoNix
 * runs again on every session unlock and on suspend or resume. Commands typed into InputBlock go
 * through GetCommand, which lowercases them and dispatches to Command_Config, Command_Help or
 * Command_Exit. Config changes update the shared configProperties instance and are written
 * straight back to disk by SaveConfig.
 */
using obmeno.Pilot.Manager.Enumerations;
using obmeno.Pilot.Manager.Properties;
using obmeno.Pilot.Manager.Types;
using obmeno.Util;

using Microsoft.Win32;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection.Emit;
using System.Threading;
using System.Windows;
using System.Windows.Input;

using Forms = System.Windows.Forms;
using MenuItem = System.Windows.Forms.MenuItem;

namespace obmeno.Pilot.Manager
{

    public partial class MainWindow : Window
    {

        private static readonly string appName = "OBMENO Pilot Manager";
        /// <summary>
        /// Fixed install location; RunGalvoNix only starts the program when a file exists at this
        /// path.
        /// </summary>
        private static readonly string pathToPilotExe = @"C:\Program Files (x86)\OBMENO\OBMENO-Pilot\OBMENO-Pilot.exe";


        private Forms.NotifyIcon m_NotifyIcon;
        private Forms.ContextMenu m_ContextMenu;
        /// <summary>
        /// Set only in Command_Exit; StartPilot checks it after applying the startup mode and skips
        /// the launch and reload once it is true.
        /// </summary>
        private Boolean m_ReallyClose;

        /// <summary>
        /// Bound as the window's DataContext; every line of console output and the current input
        /// pass through it.
        /// </summary>
        internal clConsoleContent dc = new clConsoleContent();
        /// <summary>
        /// Replaced by the deserialized instance in StartPilot, so a reference kept before that
        /// point no longer sees later changes.
        /// </summary>
        private ConfigProperties configProperties = new ConfigProperties();


        /// <summary>
        /// Everything here runs before the window is first shown, including StartPilot, so the
        /// startup mode decides the window's first visibility.
        /// </summary>
        public MainWindow()
        {
            this.InitializeComponent();
            this.DataContext = dc;

            m_ReallyClose = false;

            m_ContextMenu = new Forms.ContextMenu();
            MenuItem itemExit = new MenuItem("Beenden", new EventHandler(this.ExitApplicationHandler));
            MenuItem itemShow = new MenuItem("Zeigen", new EventHandler(this.ShowMainFormHandler));
            m_ContextMenu.MenuItems.Add(itemExit);
            m_ContextMenu.MenuItems.Add(itemShow);

            this.m_NotifyIcon = new Forms.NotifyIcon();
            m_NotifyIcon.Icon = Properties.Resources.Bildmarke_RGB;
            m_NotifyIcon.Text = "OBMENO-PILOTManager";
            m_NotifyIcon.ContextMenu = m_ContextMenu;
            // A click on the tray icon toggles the window, so a hidden window can always be
            // brought back from the tray.
            m_NotifyIcon.Click += new EventHandler(this.ToggleMainFormHandler);
            m_NotifyIcon.Visible = true;

            StartPilot();
        }


        /// <summary>
        /// The key handler is attached only once the window has loaded, so no command can be typed
        /// before StartPilot has finished in the constructor.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            InputBlock.KeyDown += InputBlock_KeyDown;
            InputBlock.Focus();
        }


        /// <summary>
        /// On Return the raw text becomes the console input, is echoed and dispatched, and the view
        /// then scrolls so the newest output stays visible.
        /// </summary>
        internal void InputBlock_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                dc.ConsoleInput = InputBlock.Text;
                GetCommand(dc.ConsoleInput);
                dc.RunCommand();

                InputBlock.Focus();
                Scroller.ScrollToBottom();
            }
        }

        public void ToggleMainFormHandler(object sender, EventArgs e)
        {
            if (this.Visibility == Visibility.Visible)
            {
                HideMainFormHandler(sender, e);

            }
            else
            {
                ShowMainFormHandler(sender, e);
            }
        }

        public void HideMainFormHandler(object sender, EventArgs e)
        {
            this.Visibility = Visibility.Hidden;
        }

        public void ShowMainFormHandler(object sender, EventArgs e)
        {
            this.Visibility = Visibility.Visible;
        }

        public void ExitApplicationHandler(object sender, EventArgs e)
        {
            Command_Exit();
        }


        /// <summary>
        /// Order matters: the system-event handlers are registered first, then the config is loaded
        /// or created, then the mode is applied, and only then is the first launch attempted.
        /// </summary>
        private void StartPilot()
        {
            Logger.writeToLogFile($"INFO: Die Anwendung {appName} wird gestartet.");
            dc.WriteLine($"> Starte {appName}...");

            SystemEvents.SessionSwitch += new SessionSwitchEventHandler(this.SystemEvents_SessionSwitch);
            SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(this.SystemEvents_PowerModeChanged);

            Logger.writeToLogFile("INFO: Die Config wird geladen.");
            dc.WriteLine("> Lade Konfigurationsdatei...");

            // The default instance is marked Default explicitly, so a config file created on first
            // run starts the app hidden.
            configProperties.AppRunningMode = AppRunningMode.Default;

            if (!Directory.Exists(clConfig.pathToConfigDirectory))
            {
                Directory.CreateDirectory(clConfig.pathToConfigDirectory);
            }

            // With no file present, the in-memory defaults (Default mode, empty user list) are
            // written out and used as they are.
            if (!File.Exists(clConfig.pathToConfig))
            {
                clConfig.Serial_ConfigProperties(configProperties);
            }
            else
            {
                configProperties = clConfig.Deserial_configProperties();
            }

            // Both paths are checked here; a null result from the read is treated as an unreadable
            // config and ends the app.
            if (configProperties == null)
            {
                Logger.writeToLogFile($"ERROR: Die Config konnte nicht geladen werden. Bitte Dateipfad prüfen:\n{clConfig.pathToConfig}");
                dc.WriteLine("> Fehler | Konfigurationsdatei konnte nicht geladen werden...\n");
                Command_Exit();
                return;
            }

            // Example: a file holding Debug shows the window; None never reaches the launch step
            // because Command_Exit ends the process.
            switch (configProperties.AppRunningMode)
            {
                case AppRunningMode.None:
                    Command_Exit();
                    break;

                case AppRunningMode.Default:
                    this.Visibility = Visibility.Hidden;
                    break;

                case AppRunningMode.Debug:
                    this.Visibility = Visibility.Visible;
                    break;
            }

            if (!m_ReallyClose)
            {
                RunGalvoNix();

                Logger.writeToLogFile($"INFO: Gehe in den Bereitschaftsmodus.");
                dc.WriteLine($"> Gehe in den Bereitschaftsmodus...");
                dc.WriteLine("> Bitte Befehl eingeben: ('help' für Hilfe)");

                // The config is read from disk a second time after the launch attempt, so the
                // in-memory state matches the file from here on.
                configProperties = clConfig.Deserial_configProperties();

                if (configProperties == null)
                {
                    Logger.writeToLogFile("ERROR: Die Config konnte nicht geladen werden. Bitte Dateipfad prüfen:\n" + clConfig.pathToConfig);
                    dc.WriteLine("> Fehler | Konfigurationsdatei konnte nicht geladen werden...\n");
                    Command_Exit();
                }
            }
        }

        /// <summary>
        /// Example: "Config AppRunningMode Debug" becomes ["config","apprunningmode","debug"].
        /// Tokens are split on single spaces, so a double space yields an empty token; "config
        /// help" then has "" as its second token and ends in Command_Error.
        /// </summary>
        private void GetCommand(string command)
        {
            // <Anzeige der Konsoleneingabe>
            dc.WriteLine(command);

            // A null command becomes an empty string; an empty line then splits to one empty token
            // and falls through to the default branch.
            var _command = command?.Trim().ToLower() ?? string.Empty;
            string[] commandList = _command.Split(' ');
            if (commandList.Length < 1)
            {
                Command_Error(command);
                return;
            }

            // Only the first token selects the command; any extra tokens after "help" or "exit"
            // are ignored.
            switch (commandList[0])
            {
                case "config":
                    Command_Config(commandList, command);
                    break;

                case "help":
                    Command_Help();
                    break;

                case "exit":
                    Command_Exit();
                    break;

                default:
                    Command_Error(command);
                    break;
            }
        }

        /// <summary>
        /// Logs and echoes the shutdown, waits one second, disposes the tray icon and ends the
        /// process with exit code 0; nothing after a call to this method runs.
        /// </summary>
        private void Command_Exit()
        {
            Logger.writeToLogFile($"INFO: Die Anwendung {appName} wird beendet.");
            dc.WriteLine($"> Beende {appName}...");

            Thread.Sleep(1000);

            m_ReallyClose = true;

            // The tray icon is disposed before the process ends so it does not linger in the
            // notification area.
            this.m_NotifyIcon.Dispose();
            System.Environment.Exit(0);
        }

        private void Command_Help()
        {
            Logger.writeToLogFile("INFO: Die Hilfe wird angezeigt.");

            // Write rather than WriteLine is used because the help text already ends with its own
            // newline.
            dc.Write(GetTextHelp());
        }


        /// <summary>
        /// Handles "config &lt;property&gt; [value]". Only a change to the startup mode takes
        /// effect at once, and only when the new mode is None; Default and Debug change the window
        /// only on the next start.
        /// </summary>
        private void Command_Config(string[] commandList, string command)
        {
            //AppRunningMode auslesen
            AppRunningMode appRunningMode = AppRunningMode.Default;

            // A bare "config" skips the switch and only reaches the None check at the end.
            if (commandList.Length >= 2)  // Mind. 2 Elemente
            {
                switch (commandList[1])
                {
                    // config apprunningmode <AppRunningMode>
                    case "apprunningmode":
                        if (commandList.Length >= 3)
                        {
                            // The parse ignores case and also accepts numeric strings, so "config
                            // apprunningmode 2" selects Debug. Without a third token the branch
                            // silently does nothing.
                            if (!Enum.TryParse(commandList[2], true, out appRunningMode))
                            {
                                Command_Error(command);
                                break;
                            }

                            // Example: "config apprunningmode none" saves None, and the check
                            // after the switch then calls Command_Exit.
                            configProperties.AppRunningMode = appRunningMode;

                            SaveConfig();

                        }
                        break;

                    // config addusername <username>
                    case "addusername":
                        // Usernames arrive lowercased from GetCommand, which keeps them comparable
                        // with the lowercased account name in RunGalvoNix.
                        if (commandList.Length >= 3)
                        {
                            // A match in any case returns without saving, so the list never holds
                            // the same name twice through this command.
                            foreach (string username in configProperties.UsernameToStart)
                            {
                                // List entries may have been added with other casing by editing
                                // the file directly, so each is lowercased before comparing with
                                // the already lowercased token.
                                if (username.ToLower() == commandList[2])
                                {
                                    dc.WriteLine(username + " allready in the List");
                                    return;
                                }
                            }
                            // The stored name is the lowercased token, so "config addusername Max"
                            // saves "max".
                            configProperties.UsernameToStart.Add(commandList[2]);
                            SaveConfig();
                        }
                        else
                            Command_Error(command);
                        break;

                    // config delusername <username>
                    case "delusername":
                        if (commandList.Length >= 3)
                        {
                            // Only the first entry matching without regard to case is removed; the
                            // method returns right after the removal, before the loop goes on.
                            foreach (string username in configProperties.UsernameToStart)
                            {
                                if (username.ToLower() == commandList[2])
                                {
                                    configProperties.UsernameToStart.Remove(username);
                                    SaveConfig();
                                    return;
                                }
                            }
                            dc.WriteLine(commandList[2] + " not in the List");
                            return;
                        }
                        else
                            Command_Error(command);
                        break;

                    // config getusername
                    case "getusername":
                        // An empty list prints the notice; the loop then prints nothing, and a
                        // blank line closes the listing in both cases.
                        if (configProperties.UsernameToStart.Count == 0)
                            dc.WriteLine("No User in the List");

                        foreach (string username in configProperties.UsernameToStart)
                            dc.WriteLine(username);

                        dc.WriteLine("");
                        break;

                    // config <not found>
                    default:
                        // An unknown property returns here, so the None check below is skipped.
                        Command_Error(command);
                        return;
                }
            }
            // Reached after every handled property, so a config already in None mode also exits
            // after, say, "config getusername".
            if (configProperties.AppRunningMode == AppRunningMode.None)
                Command_Exit();
        }

        /// <summary>
        /// The whole config object is written back on every change; the log and console messages
        /// follow the write.
        /// </summary>
        private void SaveConfig()
        {
            clConfig.Serial_ConfigProperties(configProperties);

            Logger.writeToLogFile("INFO: Die Config wird aktualisiert.");
            dc.WriteLine("> Aktualisiere Konfigurationsdatei...");
        }

        /// <summary>
        /// The original, unnormalized text is logged, so the log shows exactly what was typed.
        /// </summary>
        private void Command_Error(string command)
        {
            Logger.writeToLogFile($"DEBUG: Ungültiger Befehl: {command}");
            dc.WriteLine("> Befehl ist ungültig. Für die Hilfe 'help' eingeben.");
        }


        /// <summary>
        /// Only an unlock triggers a launch attempt; every other reason is just logged.
        /// </summary>
        private void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            Logger.writeToLogFile("INFO: Windows Session geändert.");
            Logger.writeToLogFile($"DEBUG: Windows Session Event: {e.Reason}");

            switch (e.Reason)
            {
                case SessionSwitchReason.SessionUnlock:
                    RunGalvoNix();
                    break;
            }
        }

        /// <summary>
        /// Both suspend and resume trigger a launch attempt, so the pilot is checked again when the
        /// machine wakes up.
        /// </summary>
        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            Logger.writeToLogFile("INFO: Power Mode geändert.");
            Logger.writeToLogFile($"DEBUG: Power Mode Event: {e.Mode}");

            switch (e.Mode)
            {
                case PowerModes.Resume:
                case PowerModes.Suspend:
                    RunGalvoNix();
                    break;
            }
        }

        /// <summary>
        /// Starts the pilot only for the account named obmeno-pilot or for an account in
        /// UsernameToStart, and only when no process of that name is running and the exe exists.
        /// Calling it repeatedly is harmless because a running instance is detected and left alone.
        /// </summary>
        private void RunGalvoNix()
        {
            // The account name and the list entries are compared without regard to case.
            if (Environment.UserName.ToLower() == "obmeno-pilot" || configProperties.UsernameToStart.Exists(u => u.ToLower() == Environment.UserName.ToLower()))
            {
                Logger.writeToLogFile("INFO: Die Anwendung OBMENO-Pilot wird gestartet.");
                // The Process objects are disposed at once; the array length read afterwards still
                // gives the count of running instances.
                var proc = Process.GetProcessesByName("OBMENO-Pilot");
                foreach (Process pr in proc) pr.Dispose();

                Logger.writeToLogFile($"DEBUG: Prüfe Prozess-Status...");
                if (proc.Length == 0)
                {
                    Logger.writeToLogFile($"DEBUG: Prozess OBMENO-Pilot ist inaktiv.");

                    Logger.writeToLogFile($"DEBUG: Prüfe Installations-Status...");
                    if (File.Exists(pathToPilotExe))
                    {
                        Logger.writeToLogFile($"DEBUG: Die Anwendung OBMENO-Pilot ist installiert.");
                        Process p = new Process();
                        ProcessStartInfo psi = new ProcessStartInfo();
                        psi.FileName = pathToPilotExe;
                        // The pilot is started without its own console window, and the Process
                        // object is disposed right after Start, so the manager keeps no handle to
                        // the child.
                        psi.CreateNoWindow = true;

                        Logger.writeToLogFile($"DEBUG: Die Anwendung OBMENO-Pilot wird gestartet.");
                        p.StartInfo = psi;
                        p.Start();
                        p.Dispose();
                    }
                    else
                    {
                        Logger.writeToLogFile($"DEBUG: OBMENO-Pilot kann nicht gestartet werden. Evtl. ist die Anwendung nicht installiert. Bitte Pfad prüfen:\n{pathToPilotExe}");
                    }
                }
                else
                {
                    Logger.writeToLogFile($"DEBUG: Die Anwendung OBMENO-Pilot ist bereits aktiv.");
                }
            }
            else
            {
                // A user who is not allowed to start the pilot is reported on the console as well
                // as in the log, so the reason is visible in Debug mode.
                dc.WriteLine("INFO: User ist nicht OBMENO-Pilot. "+Environment.UserName);
                Logger.writeToLogFile("INFO: User ist nicht OBMENO-Pilot. " + Environment.UserName);
            }
        }


        /// <summary>
        /// Builds the fixed help table by string concatenation. The property names are shown in
        /// mixed case, but they are accepted in any case because GetCommand lowercases the input.
        /// </summary>
        private static string GetTextHelp()
        {
            string output = string.Empty;

            output += "-------------------------------------------------------------------------------------------------------------------\n";
            output += "\tHilfe\n";
            output += "\t-----\n";
            output += "\tBefehl\t\tBeispiel\t\t\t\tBeschreibung\n";
            output += "\t-----------------------------------------------------------------------------------------------------------\n";
            output += "\tConfig\t\tconfig <property> <value>\t\tÄndert die Properties der Konfiguration.\n";
            output += "\t\t\t\t\t\t\t\tFolgende Properties und Values stehen beim Befehl\n";
            output += "\t\t\t\t\t\t\t\t'Config' zur Verfügung:\n";
            output += "\t\t\t\t\t\t\t\tProperties\t\tValues\n";
            output += "\t\t\t\t\t\t\t\t----------\t\t------\n";
            output += "\t\t\t\t\t\t\t\tAppRunningMode\t\tDefault\n";
            output += "\t\t\t\t\t\t\t\t\t\t\tNone\n";
            output += "\t\t\t\t\t\t\t\t\t\t\tDebug\n";
            output += "\t\t\t\t\t\t\t\t----------\t\t------\n";
            output += "\t\t\t\t\t\t\t\tGetUsername\n";
            output += "\t\t\t\t\t\t\t\t----------\t\t------\n";
            output += "\t\t\t\t\t\t\t\tAddUsername\t\tUsername\n";
            output += "\t\t\t\t\t\t\t\t----------\t\t------\n";
            output += "\t\t\t\t\t\t\t\tDelUsername\t\tUsername\n";
            output += "\t-----------------------------------------------------------------------------------------------------------\n";
            output += "\tExit\t\texit\t\t\t\t\tBeendet die Anwendung.\n";
            output += "\t-----------------------------------------------------------------------------------------------------------\n";
            output += "\tHelp\t\thelp\t\t\t\t\tZeigt die Hilfe an.\n";
            output += "-------------------------------------------------------------------------------------------------------------------\n";

            return output;
        }

        /// <summary>
        /// Only hides the window; the tray icon and the session and power handlers stay active.
        /// </summary>
        private void btn_Minimieren_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
        }
    }
}
