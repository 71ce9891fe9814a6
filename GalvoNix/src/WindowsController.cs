/*
 * Shuts Windows down through the Win32 API. ExitWindows first enables the shutdown privilege on
 * the current process's token, then calls ExitWindowsEx with the chosen mode, optionally adding
 * the force flag, and with a planned reason. If the token cannot be opened or the privilege cannot
 * be enabled, a PrivilegeException is thrown with the Win32 error text. If ExitWindowsEx itself
 * fails, a Win32Exception is thrown.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GalvoNix
{
    /// <summary>Art, wie Windows beendet wird (Werte von ExitWindowsEx).</summary>
    public enum RestartOptions
    {
        /// <summary>Windows herunterfahren</summary>
        ShutDown = 0x00000001,
    }

    /// <summary>Beendet Windows über die Win32-API.</summary>
    public static class WindowsController
    {
        private const uint EWX_FORCE = 0x00000004;
        private const uint SHTDN_REASON_FLAG_PLANNED = 0x80000000;
        private const int TOKEN_ADJUST_PRIVILEGES = 0x0020;
        private const int TOKEN_QUERY = 0x0008;
        private const int SE_PRIVILEGE_ENABLED = 0x00000002;

        /// <summary>
        /// Pack = 1 keeps Luid at offset 4, right after the count, with no padding inserted before
        /// the long.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct TOKEN_PRIVILEGES
        {
            public int PrivilegeCount;
            public long Luid;
            public int Attributes;
        }

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetCurrentProcess();

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hObject);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool OpenProcessToken(IntPtr hProcess, int nDesiredAccess, out IntPtr hToken);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LookupPrivilegeValue(string csSystemName, string csName, out long nLuid);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool AdjustTokenPrivileges(IntPtr hToken, bool bDisableAll, ref TOKEN_PRIVILEGES clNewState, int nBufferLength, IntPtr pPreviousState, IntPtr pReturnLength);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool ExitWindowsEx(uint nFlags, uint nReason);

        /// <summary>Beendet Windows; force schließt Programme, ohne auf sie zu warten.</summary>
        /// <exception cref="PrivilegeException">das Recht zum Herunterfahren fehlt</exception>
        public static void ExitWindows(RestartOptions eHow, bool bForce)
        {
            // The privilege has to be enabled first; otherwise ExitWindowsEx fails and the
            // Win32Exception below is thrown.
            EnableShutdownPrivilege();
            // Example: ShutDown with bForce true gives 0x1 | EWX_FORCE = 0x5; with bForce false
            // only 0x1 is passed.
            if (!ExitWindowsEx((uint)eHow | (bForce ? EWX_FORCE : 0), SHTDN_REASON_FLAG_PLANNED))
                throw new Win32Exception(Marshal.GetLastWin32Error());
        }

        private static void EnableShutdownPrivilege()
        {
            IntPtr hToken;
            if (!OpenProcessToken(GetCurrentProcess(), TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, out hToken))
                throw new PrivilegeException(new Win32Exception(Marshal.GetLastWin32Error()).Message);
            try
            {
                // PrivilegeCount = 1 means exactly one LUID/attribute pair follows;
                // LookupPrivilegeValue fills in the Luid below.
                TOKEN_PRIVILEGES clPrivileges = new TOKEN_PRIVILEGES { PrivilegeCount = 1, Attributes = SE_PRIVILEGE_ENABLED };
                // AdjustTokenPrivileges also succeeds when the privilege was not granted; the last
                // error tells that case apart.
                if (!LookupPrivilegeValue(null, "SeShutdownPrivilege", out clPrivileges.Luid)
                    || !AdjustTokenPrivileges(hToken, false, ref clPrivileges, 0, IntPtr.Zero, IntPtr.Zero)
                    || Marshal.GetLastWin32Error() != 0)
                    throw new PrivilegeException(new Win32Exception(Marshal.GetLastWin32Error()).Message);
            }
            finally
            {
                // Runs whether or not the privilege was enabled, so the token handle from
                // OpenProcessToken is released even after a PrivilegeException.
                CloseHandle(hToken);
            }
        }
    }
}
