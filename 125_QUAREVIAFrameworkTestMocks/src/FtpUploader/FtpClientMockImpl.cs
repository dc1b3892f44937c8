/*
 * Fake FTP client that only handles uploads and timestamps. An upload either throws FtpException
 * when ThrowException is set, or raises OnFileUpload with the target file name and URI. This lets
 * tests check what was sent without a server. The other operations throw NotImplementedException.
 */
using System;
using QUAREVIA.Framework.Service.FtpContract;

namespace QUAREVIA.Framework.Test.Mocks.FtpUploader
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class FtpClientMockImpl : IFtpClient
    {
        private bool _throwException;
                
        public event EventHandler<FtpUploaderEventArgs> OnFileUpload;

        public bool ThrowException
        {
            get { return _throwException; }
            set { _throwException = value; }
        }
        
        public bool FileExists(string uri, string file)
        {
            throw new System.NotImplementedException();
        }

        public bool DirEmpty(string uri, string path)
        {
            throw new NotImplementedException();
        }

        public long GetFileSize(string uri, string file)
        {
            throw new System.NotImplementedException();
        }

        public void MakeDir(string uri, string dir)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// sourceFile and targetDir are not used; only targetFile and uri reach the event.
        /// </summary>
        public void Upload(string uri, string sourceFile, string targetDir, string targetFile)
        {
            // Checked before the event is raised, so a failing upload raises no OnFileUpload.
            if (_throwException)
            {
                throw new FtpException("File uploading failed.");
            }

            triggerOnUpload(targetFile, uri);
        }

        public void Upload(string uri, string sourceFile, string targetFile)
        {
            if (_throwException)
            {
                throw new FtpException("File uploading failed.");
            }

            triggerOnUpload(targetFile, uri);
        }

        public void DeleteFile(string uri, string file)
        {
            throw new System.NotImplementedException();
        }

        public void DeleteDir(string uri, string dir)
        {
            throw new System.NotImplementedException();
        }

        public DateTime GetFileTimestamp(string uri, string path)
        {
            // Returns the current local time, so each call gives a fresh value.
            return DateTime.Now;
        }

        private void triggerOnUpload(string filename, string uri)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // delegate if a handler unsubscribes in between.
            var callback = OnFileUpload;
            if (null != callback)
            {
                callback(this, new FtpUploaderEventArgs(filename, uri));
            }
        }
    }
}
