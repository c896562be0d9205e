/*
 * Helpers for file work: GetXY reads an image's pixel size, and FileToList and ListToFile move
 * text between files and lists in the system's default code page. CreateFile uses both to rebuild
 * PictureAttribute.h. It reads the template beside the executable, keeps everything outside the
 * AutoCreate markers, puts the caller's text between them and writes the result into the given
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace SwitchBMP
{
    public static class CommonClass
    {
        /// <summary>
        /// 存储的路径
        /// </summary>
        public static  string SavePath = "";
        /// <summary>
        /// 得到图片的长宽
        /// </summary>
        public static void GetXY(string FileName, out int Width, out int Height)
        {
            // Any failure to open or decode the file is swallowed, so a result of 0 by 0 means the
            // size could not be read.
            Width = 0;
            Height = 0;
            try
            {
                using (System.IO.FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read))
                {
                    using (System.Drawing.Image img = System.Drawing.Image.FromStream(fs))
                    {
                        Width = img.Width;
                        Height = img.Height;
                    }
                }
            }
            catch
            {
            }
        }

        #region 文件读写
        /// <summary>
        /// 链表写入本地路径
        /// </summary>
        public static void ListToFile(StringBuilder sb, string FilePath)
        {
            //先清空
            using (System.IO.FileStream fs = new FileStream(FilePath, FileMode.OpenOrCreate, FileAccess.Write))
            {
                using (StreamWriter sw = new StreamWriter(fs, Encoding.Default))
                {
                    sw.WriteLine("");
                }
            }
            // Truncate fails on a missing file, so the first block, opened with OpenOrCreate,
            // makes sure the file exists before it is emptied and rewritten here.
            using (System.IO.FileStream fs = new FileStream(FilePath, FileMode.Truncate, FileAccess.Write))
            {
                using (StreamWriter sw = new StreamWriter(fs, Encoding.Default))
                {
                    sw.WriteLine(sb.ToString());
                }
            }
        }
        /// <summary>
        /// 从本地转链表
        /// </summary>
        public static void FileToList(out  List<string> Result, string FilePath)
        {
            // An empty file gives an empty list: the last ReadLine result is added only when it is
            // a line.
            Result = new List<string>();
            using (System.IO.FileStream fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
            {
                using (StreamReader sr = new StreamReader(fs, Encoding.Default))
                {
                    // Reads one line ahead: for "a\nb" the loop adds "a", reads "b", sees the end
                    // and stops, and the check below adds "b".
                    string temp = sr.ReadLine();
                    while (!sr.EndOfStream)
                    {
                        Result.Add(temp);
                        temp = sr.ReadLine();
                    }
                    if (temp != null) Result.Add(temp);
                }
            }
        }
        #endregion
        
        /// <summary>
        /// 生成文件
        /// </summary>
        public static void CreateFile(StringBuilder InputSb,string SavePath)
        {
            List<string> textList = new List<string> ();
            StringBuilder sb = new StringBuilder();
            bool IsWrite = true;
            FileToList(out textList, System.Windows.Forms.Application.StartupPath + "\\PictureAttribute.h");
            foreach (string item in textList)
            {
                if (IsWrite)
                {
                    sb.AppendLine(item);
                }
                // IndexOf > 0 means a marker at the very start of a line is not recognised. The
                // Begin line itself was already copied above, the generated text follows it, and
                // the template lines after it are skipped.
                if (item.IndexOf("1AutoCreate Code Begin") > 0)
                {
                    IsWrite = false;
                    sb.AppendLine(InputSb.ToString());
                }
                // Writing was still off when this line was read, so the End line is appended here
                // and copying resumes with the next line.
                if (item.IndexOf("AutoCreate Code End") > 0)
                {
                    IsWrite = true;
                    sb.AppendLine(item);
                }
            }
            ListToFile(sb,  SavePath + "\\PictureAttribute.h");
        }
    }
}
