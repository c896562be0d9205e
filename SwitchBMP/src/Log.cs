/*
 * Appends text lines to files in a LOG folder under LocalPath and creates the folder on first use.
 * WriteText writes to a file named by the caller. WriteLog writes to one file per day with the
 * time in front of each line. Both encode in UTF-16 and let any I/O error reach the caller.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace SwitchBMP
{
    public static class Log
    {
        /// <summary>
        /// 本地路径
        /// </summary>
        private static string localPath;
        public static string LocalPath
        {
            get { return localPath; }
            set { localPath = value; }
        }


        public static void WriteText(string log, string FileName)
        {
            try
            {
                if (!System.IO.Directory.Exists(LocalPath + "\\LOG"))
                {
                    System.IO.Directory.CreateDirectory(LocalPath + "\\LOG");

                }
                // Append adds to an existing file or creates it; FileShare.Read lets other readers
                // open the file while it is being written.
                FileStream fsWrite = new FileStream(LocalPath + "\\LOG\\" + FileName + ".txt", FileMode.Append, FileAccess.Write, FileShare.Read);
                StreamWriter swWrite = new StreamWriter(fsWrite, Encoding.Unicode);
                swWrite.WriteLine(log);//写内容
                swWrite.Flush();
                fsWrite.Flush();
                // Closing the writer also closes the stream beneath it.
                swWrite.Close();
                fsWrite.Close();
            }
            catch (Exception ex)
            { throw ex; }
        }

        /// <summary>
        /// One file per day, named by the zero-padded date, for example "20230111.txt".
        /// </summary>
        public static void WriteLog(string log)
        {
            try
            {
                // The local long time pattern, four spaces, then the message.
                string time = DateTime.Now.ToLongTimeString() + "    " + log;
                if (!System.IO.Directory.Exists(LocalPath + "\\LOG"))
                {
                    System.IO.Directory.CreateDirectory(LocalPath + "\\LOG");
                }
                FileStream fsWrite = new FileStream(LocalPath + "\\LOG\\" + DateTime.Now.ToString("yyyyMMdd") + ".txt", FileMode.Append, FileAccess.Write, FileShare.Read);
                StreamWriter swWrite = new StreamWriter(fsWrite, Encoding.Unicode);
                swWrite.WriteLine(time);//写内容
                swWrite.Flush();
                fsWrite.Flush();
                swWrite.Close();
                fsWrite.Close();
            }
            catch (Exception ex)
            { throw ex; }
        }
    }
}
