// Working replacement for the maker's obmeno.FTP library, which is not part of this project:
// the members that obmeno.VersionControl calls, over the framework's FtpWebRequest.
using System;
using System.IO;
using System.Net;

namespace obmeno.FTP
{
    /// <summary>Transfers files between the local disk and the root folder of an FTP server.</summary>
    public class FtpClient
    {
        private readonly string m_csServer;
        private readonly NetworkCredential m_clCredential;

        public FtpClient(string csServer, string csUser, string csPassword)
        {
            m_csServer = csServer;
            m_clCredential = new NetworkCredential(csUser, csPassword);
        }

        /// <summary>Checks the user and password with the server; a refusal throws a WebException.</summary>
        public void Login()
        {
            using (Request("", WebRequestMethods.Ftp.PrintWorkingDirectory).GetResponse()) { }
        }

        /// <summary>Uploads the file under its own file name.</summary>
        public void Upload(string csLocalFile)
        {
            FtpWebRequest clRequest = Request(Path.GetFileName(csLocalFile), WebRequestMethods.Ftp.UploadFile);
            using (Stream clTarget = clRequest.GetRequestStream())
            using (FileStream clSource = File.OpenRead(csLocalFile))
            {
                clSource.CopyTo(clTarget);
            }
            using (clRequest.GetResponse()) { }
        }

        public void Download(string csRemoteName, string csLocalFile)
        {
            using (WebResponse clResponse = Request(csRemoteName, WebRequestMethods.Ftp.DownloadFile).GetResponse())
            using (Stream clSource = clResponse.GetResponseStream())
            using (FileStream clTarget = File.Create(csLocalFile))
            {
                clSource.CopyTo(clTarget);
            }
        }

        /// <summary>Each request opens and closes its own connection, so nothing is left open here.</summary>
        public void Close()
        {
        }

        private FtpWebRequest Request(string csRemoteName, string csMethod)
        {
            FtpWebRequest clRequest = (FtpWebRequest)WebRequest.Create(new Uri("ftp://" + m_csServer + "/" + csRemoteName));
            clRequest.Method = csMethod;
            clRequest.Credentials = m_clCredential;
            clRequest.UseBinary = true;
            clRequest.KeepAlive = false;
            return clRequest;
        }
    }
}
