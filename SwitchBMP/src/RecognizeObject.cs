using System;
using System.Collections.Generic;
using System.Text;

namespace SwitchBMP
{
    class SearchObject
    {
        public static List<CountObject> ListObject = new List<CountObject>();
        /// <summary>
        /// Every folder of the tree is scanned, leaf or not.
        /// </summary>
        public static void SearchDir(string FilePath)
        {
            System.IO.DirectoryInfo objRootDir = new System.IO.DirectoryInfo(FilePath);
            System.IO.DirectoryInfo[] subDirs = objRootDir.GetDirectories();
            SearchFile(FilePath);
            foreach (System.IO.DirectoryInfo objDirectoryInfo in subDirs)
            {
                SearchDir(objDirectoryInfo.FullName);
            }
        }

        public static void SearchFile(string FilePath)
        {
            System.IO.DirectoryInfo objRootDir = new System.IO.DirectoryInfo(FilePath);
            System.IO.FileInfo[] objFileInfos = objRootDir.GetFiles("*.*");
            foreach (System.IO.FileInfo objFileInfo in objFileInfos)
            {
                if (objFileInfo.Name.EndsWith(".c") || objFileInfo.Name.EndsWith(".h"))
                {
                    ReplaceFile(objFileInfo.FullName);
                }
            }
        }

        public static void ReplaceFile(string FileName)
        {
            ListObject = new List<CountObject>();
            StringBuilder sb = new StringBuilder();

            using (System.IO.FileStream fs = new System.IO.FileStream(FileName, System.IO.FileMode.Open,
                   System.IO.FileAccess.Read))
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(fs, Encoding.Default))
                {
                    string LineValue = sr.ReadLine();
                    if (LineValue == null)
                    {
                        // An empty file is left untouched.
                        return;
                    }
                    bool IsBlockComment = false;
                    while (true)
                    {
                        // A "/*" inside a line comment does not open a block comment.
                        if (LineValue.IndexOf("/*") > -1 && (LineValue.IndexOf("//") < 0 || LineValue.IndexOf("/*") < LineValue.IndexOf("//")))
                        {
                            IsBlockComment = true;
                        }

                        #region 对象判断
                        int OffSet = LineValue.IndexOf("//");
                        if (OffSet > -1 && !IsBlockComment)
                        {
                            LineValue = LineValue.Replace("*/", "");
                            LineValue = LineValue.Replace("//", "");
                            LineValue = LineValue.Insert(OffSet, "/*").TrimEnd();
                            LineValue += "*/";
                            LineValue = LineValue.Replace("/**/", "");
                            LineValue = LineValue.Replace("/*/*/", "");
                        }
                        if (IsBlockComment)
                        {
                            if (LineValue.IndexOf("*/") > -1)
                                IsBlockComment = false;
                        }
                        #endregion
                        sb.AppendLine(LineValue);
                        // The end test comes after appending, so the last line is kept; every
                        // line, the last included, is written with a line break.
                        if (sr.EndOfStream)
                        {
                            break;
                        }
                        LineValue = sr.ReadLine();
                    }
                }
            }

            // The file must be gone first because CreateNew fails when it exists; the new text
            // uses the same default code page as the read.
            System.IO.File.Delete(FileName);
            using (System.IO.FileStream fs1 = new System.IO.FileStream(FileName, System.IO.FileMode.CreateNew,
                   System.IO.FileAccess.Write))
            {
                using (System.IO.StreamWriter sw1 = new System.IO.StreamWriter(fs1, Encoding.Default))
                {
                    sw1.Write(sb.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Pairs a name with a count, starting empty and zero.
    /// </summary>
    class CountObject
    {
        public string ObjectName = "";
        public int Count = 0;
        public CountObject()
        {
            this.Count = 0;
            ObjectName = "";
        }
    }
}
