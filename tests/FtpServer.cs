using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OBMENO.Tests
{
    /// <summary>
    /// Debian's pyftpdlib on 127.0.0.1 port 21, with the user and password that
    /// VersionControl_XML names; the library reaches it as ftp.example through the hosts entry.
    /// </summary>
    public sealed class FtpServer : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "obmeno-ftp-" + Guid.NewGuid().ToString("N"));
        private readonly Process m_Server;

        public FtpServer()
        {
            Directory.CreateDirectory(Root);
            m_Server = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                "-m pyftpdlib -i 127.0.0.1 -p 21 -w -d \"" + Root + "\" -u \"<FTP_USER>\" -P \"<FTP_PASSWORD>\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
            // Draining both redirected streams keeps the server from stalling on full pipes.
            m_Server.BeginOutputReadLine();
            m_Server.BeginErrorReadLine();
            for (int i = 0; ; i++)
            {
                try
                {
                    // Retries every 100 ms; at i = 100, or once the process has exited, the filter
                    // fails and the SocketException escapes the constructor.
                    using (new TcpClient("127.0.0.1", 21)) return;
                }
                catch (SocketException) when (i < 100 && !m_Server.HasExited)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            m_Server.Kill();
            m_Server.WaitForExit();
            Directory.Delete(Root, true);
        }
    }
}
