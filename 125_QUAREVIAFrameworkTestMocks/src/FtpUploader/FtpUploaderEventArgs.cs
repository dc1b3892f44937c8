/*
 * Event data for OnFileUpload, carrying the uploaded file name and the target URI. The
 * one-argument constructor leaves URI null.
 */
using System;

namespace QUAREVIA.Framework.Test.Mocks.FtpUploader
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class FtpUploaderEventArgs : EventArgs
    {
        private readonly string _filename;
        private readonly string _uri;

        public FtpUploaderEventArgs(string filename)
        {
            _filename = filename;
        }

        public FtpUploaderEventArgs(string filename, string uri)
        {
            _filename = filename;
            _uri = uri;
        }

        public string Filename
        {
            get
            {
                return _filename;
            }
        }

        public string URI
        {
            get { return _uri; }
        }
    }
}
