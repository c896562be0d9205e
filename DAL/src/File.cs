/*
 * Reads text files into a list of lines or a StringBuilder, writes a list of lines back to a file,
 * and collects the names of files in one folder that end with a given extension. Reading and
 * writing both use Encoding.Default, so files are read back in the same encoding they were written
 * in. SearchFile stores its result in the shared static FileNameList instead of returning it, so
 * callers must call SearchFile first and then read that list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace DAL
{
    public class File
    {
        #region 从文件内容到线性表

        /// <summary>
        /// get file content to list
        /// </summary>
        /// <param name="Result">file content to list</param>
        /// <param name="FilePath">file path</param>
        public static void FileToList(out List<string> Result, string FilePath)
        {
            Result = new List<string>();
            using (FileStream fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
            {
                using(StreamReader sr=new StreamReader(fs,Encoding.Default))
                {
                    string line = sr.ReadLine();
                    while (!sr.EndOfStream)
                    {
                        Result.Add(line);
                        line = sr.ReadLine();
                    }
                    if (line != null) Result.Add(line);
                }
            }
        }
        /// <summary>
        /// Same read loop as FileToList, but every line after the first is trimmed before it is
        /// appended; an empty file yields a single line break, because AppendLine(null) still adds
        /// one.
        /// </summary>
        public static void FileToSb(out System.Text.StringBuilder sb, string FilePath)
        {
            sb = new System.Text.StringBuilder();
            using (FileStream fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
            {
                using (StreamReader sr = new StreamReader(fs, Encoding.Default))
                {
                    string line = sr.ReadLine();
                    while (!sr.EndOfStream)
                    {
                        sb.AppendLine(line);
                        line = sr.ReadLine().Trim();
                    }
                    sb.AppendLine(line);
                }
            }
        }

        #endregion

        #region 从线性表到文件

        public static void ListToFile(List<string> Msg, string FilePath)
        {
            // Each element is followed by "\r\n", so ["a","b"] becomes "a\r\nb\r\n".
            StringBuilder sb = new StringBuilder(); //string to sb
            for (int i = 0; i < Msg.Count; i++)
            {
                sb.Append(Msg[i] + "\r\n");
            }
            // OpenOrCreate makes sure the file exists, because the FileMode.Truncate open below
            // throws if the file is missing.
            using (FileStream fs = new FileStream(FilePath, FileMode.OpenOrCreate, FileAccess.Write))
            {
                using (StreamWriter sw = new StreamWriter(fs, Encoding.Default))
                {
                    sw.WriteLine("");
                }
            }
            using (FileStream fs= new FileStream(FilePath, FileMode.Truncate, FileAccess.Write)) 
            {
                using (StreamWriter sw = new StreamWriter(fs, Encoding.Default))
                {
                    // WriteLine adds one more line terminator after the text, which already ends
                    // in "\r\n", so the file ends with an empty line.
                    sw.WriteLine(sb.ToString());
                }
            }
        }
        #endregion
        /// <summary>
        /// 保存指定路径下文件名列表
        /// </summary>
        public static List<string> FileNameList = new List<string>();
        /// <summary>
        /// 查找指定路径下文件，返回文件名列表
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="ExtName"></param>
        public static void SearchFile(string FilePath,string ExtName)
        {
            // A new list replaces the old one on each call, so results from an earlier search are
            // discarded.
            FileNameList = new List<string>();
            DirectoryInfo d = new DirectoryInfo(FilePath);
            FileInfo[] fi = d.GetFiles("*.*");
            foreach (FileInfo f in fi)
            {
                // Only the top-level folder is searched, and EndsWith is case-sensitive, so ".TXT"
                // does not match ".txt"; only names without the folder are stored.
                if (f.Name.EndsWith(ExtName))
                {
                    FileNameList.Add(f.Name);
                }
            }
        }

    }
}
