namespace QUAREVIA.Framework.Service.FtpContract
{
    using System;

    /// <summary>
    /// FTP operations; failures throw <see cref="FtpException"/>.
    /// </summary>
    public interface IFtpClient
    {
        /// <summary>Whether a file exists.</summary>
        bool FileExists(string uri, string file);

        /// <summary>Whether a directory is empty.</summary>
        bool DirEmpty(string uri, string path);

        /// <summary>Size of a file in bytes.</summary>
        long GetFileSize(string uri, string file);

        /// <summary>Modification time of a file.</summary>
        DateTime GetFileTimestamp(string uri, string path);

        /// <summary>Creates a directory.</summary>
        void MakeDir(string uri, string dir);

        /// <summary>Uploads a file into a directory.</summary>
        void Upload(string uri, string sourceFile, string targetDir, string targetFile);

        /// <summary>Uploads a file.</summary>
        void Upload(string uri, string sourceFile, string targetFile);

        /// <summary>Deletes a file.</summary>
        void DeleteFile(string uri, string file);

        /// <summary>Deletes a directory.</summary>
        void DeleteDir(string uri, string dir);
    }
}
