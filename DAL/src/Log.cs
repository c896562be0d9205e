/*
 * Appends text lines to files in a LOG folder under LocalPath, which starts as the process's
 * current directory. WriteText writes the given line to the named file and passes any failure on
 * to the caller. WriteLog puts the current time in front of the line, writes it to a file for
 * today's date and silently drops any failure. Both create the LOG folder when it is missing and
 * write UTF-16 text.
 */
using System;
using System.IO;
using System.Text;

namespace DAL
{
    public static class Log
    {
        /// <summary>
        /// 缓存文件夹地址
        /// </summary>
        private static string Path = Environment.CurrentDirectory;

        /// <summary>
        /// 缓存文件夹地址
        /// </summary>
        public static string LocalPath
        {
            get
            {
                return Path;

            }
            set
            {
                Path = value;
            }

        }
        /// <summary>
        /// 将传入的值写入.txt文件 
        /// </summary> 
        /// <param name="log">需要写入.txt文件的值</param>
        public static void WriteText(string log,string FileName)
        {
            try
            {
                if (!Directory.Exists(LocalPath + "\\LOG"))
                {
                    Directory.CreateDirectory(LocalPath + "\\LOG");
                }
                // FileName is used as given, with no extension added; Append creates the file if
                // it is missing, and FileShare.Read lets other readers open it while it is being
                // written.
                FileStream obj = new FileStream(LocalPath + "\\LOG\\"+FileName, FileMode.Append, FileAccess.Write, FileShare.Read);
                StreamWriter osw = new StreamWriter(obj, Encoding.Unicode);
                osw.WriteLine(log);
                //清空缓冲区
                osw.Flush();
                obj.Flush();
                //关闭流
                osw.Close();
                obj.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 将传入的值写入.txt文件 
        /// </summary> 
        /// <param name="log">需要写入.txt文件的值</param>
        public static void WriteLog(string log)
        {
            try
            {
                string logtime = DateTime.Now.ToLongTimeString() + "    " + log;
                if (!Directory.Exists(LocalPath + "\\LOG"))
                {
                    Directory.CreateDirectory(LocalPath + "\\LOG");
                }

                // The yyyyMMdd pattern gives eight zero-padded digits, so a new file starts each
                // day.
                FileStream obj = new FileStream(LocalPath + "\\LOG\\" + DateTime.Now.ToString("yyyyMMdd") + ".txt", FileMode.Append, FileAccess.Write, FileShare.Read);
                StreamWriter osw = new StreamWriter(obj, Encoding.Unicode);
                osw.WriteLine(logtime);
                //清空缓冲区
                osw.Flush();
                obj.Flush();
                //关闭流
                osw.Close();
                obj.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
