/*
 * TextFileInfo describes a text file together with a zero-based starting line index.
 * TextFileStreamDataSource reads such a file and returns an in-memory stream holding only the
 * lines from that index onward. After reading, it stores in ReadLastLineIndex the total number of
 * lines in the file.
 */
using System;
using System.IO;
using static QUAREVIA.Framework.Core.Utility.Zipper;

namespace QUAREVIA.CustomerExperience.Plugins.FileManager
{
    public class TextFileInfo : FileSystemInfo
    {
        public TextFileInfo(string filePath, int readFirstLineIndex)
        {
            this.FullPath = filePath;
            this.ReadFirstLineIndex = readFirstLineIndex;
            this.ReadLastLineIndex = readFirstLineIndex;
        }

        public int ReadFirstLineIndex { get; private set; }
        /// <summary>
        /// Starts equal to the first index and is updated only when the data source builds its
        /// stream.
        /// </summary>
        internal int ReadLastLineIndex { get; set; }

        public override void Delete()
        {
            File.Delete(this.FullPath);
        }

        public override string Name
        {
            get { return Path.GetFileName(this.FullPath); }
        }

        public override bool Exists
        {
            get { return File.Exists(this.FullPath); }
        }
    }

    public class TextFileStreamDataSource : FileStreamDataSource
    {
        public TextFileStreamDataSource(FileSystemInfo file)
            : base(file)
        {
        }

        protected override Stream CreateStream()
        {
            // The cast throws InvalidCastException when the data source was built from any other
            // FileSystemInfo.
            var fileInfo = (TextFileInfo) this.FileInfo;

            using (var file = base.CreateStream())
            using (var reader = new StreamReader(file))
            {
                // The writer is not disposed, so the memory stream stays open for the caller;
                // Flush pushes buffered text into it and Seek rewinds it so reading starts at the
                // first kept line.
                var resultMemoryStream = new MemoryStream();
                var resultWriter = new StreamWriter(resultMemoryStream);

                int index = 0;
                String nextLine;
                while ((nextLine = reader.ReadLine()) != null)
                {
                    if (index >= fileInfo.ReadFirstLineIndex)
                    {
                        resultWriter.WriteLine(nextLine);
                    }
                    index++;
                }

                resultWriter.Flush();
                fileInfo.ReadLastLineIndex = index;
                resultMemoryStream.Seek(0, SeekOrigin.Begin);
                return resultMemoryStream;
            }
        }
    }
}
