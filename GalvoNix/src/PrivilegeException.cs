using System;

namespace GalvoNix
{
    /// <summary>Die PrivilegeException ist ein Interrupt, welche eintritt, falls mehr Rechte benötigt werden.</summary>
    public class PrivilegeException : Exception
    {
        /// <summary>Erstellt eine Instanz der Klasse PrivilegeException</summary>
        /// <returns>PrivilegeException</returns>
        public PrivilegeException() { }
        /// <summary>Erstellt eine Instanz der Klasse PrivilegeException</summary>
        /// <param name="message">Meldungstext</param>
        /// <returns>PrivilegeException</returns>
        public PrivilegeException(string message)
            : base(message)
        { }
    }
}
