/*
 * Collects file names from a folder tree into two shared static lists. SearchDir descends to
 * folders with no subfolders and records their .h file names there with the extension kept.
 * SearchFile called with ".PNG" walks every subfolder and records each PNG's cleaned name and full
 * path at matching indexes. Setting IsClear before a scan makes the next SearchFile call start
 * from empty lists.
 */
using System;
using System.Collections.Generic;

namespace SwitchBMP
{
    public static class Dir
    {
        /// <summary>
        /// 文件名名称
        /// </summary>
        public static List<string> FileNameList = new List<string>();
        /// <summary>
        /// Full paths, filled only for PNG files; a ".H" scan leaves this list unchanged.
        /// </summary>
        public static List<string> FullfileList = new List<string>();
        /// <summary>
        /// 是否需要初始化
        /// </summary>
        public static bool IsClear = false;
        public static bool IsRename = false;
        public static void SearchDir(string FilePath)
        {
            System.IO.DirectoryInfo objRootDir = new System.IO.DirectoryInfo(FilePath);
            System.IO.DirectoryInfo[] subDirs = objRootDir.GetDirectories();
            // Only folders without subfolders are scanned. The scan there goes no deeper, because
            // SearchFile finds no subfolders in them.
            if (subDirs.Length == 0)
            {
                SearchFile(FilePath, ".H");
            }
            else
            {
                foreach (System.IO.DirectoryInfo objDirectoryInfo in subDirs)
                {
                    SearchDir(objDirectoryInfo.FullName);
                }
            }
        }

        public static void SearchFile(string FilePath, string ExtName)
        {
            if (IsClear)
            {
                FileNameList = new List<string>();
                FullfileList = new List<string>();
                IsClear = false;
            }
            System.IO.DirectoryInfo objRootDir = new System.IO.DirectoryInfo(FilePath);
            System.IO.DirectoryInfo[] subDirs = objRootDir.GetDirectories();
            // Subfolders are always scanned for PNG files, whatever ExtName is.
            foreach (System.IO.DirectoryInfo objDirectoryInfo in subDirs)
            {
                SearchFile(objDirectoryInfo.FullName,".PNG");
            }

            System.IO.FileInfo[] objFileInfos = objRootDir.GetFiles("*.*");
            foreach (System.IO.FileInfo objFileInfo in objFileInfos)
            {
                if(ExtName==".PNG" && objFileInfo.Name.ToUpper().EndsWith(ExtName))
                {
                    // For ".PNG" only PNG files are taken, whatever the case of the extension; the
                    // last four characters are cut and spaces removed, so "a b.png" gives "ab".
                    FileNameList.Add(objFileInfo.Name.Remove(objFileInfo.Name.Length - 4, 4).Replace(" ", ""));
                    FullfileList.Add(objFileInfo.FullName);
                }
                // Names of .h files are kept whole, extension and spaces included.
                if(ExtName==".H")
                {
                    if ((objFileInfo.Name.ToUpper().EndsWith(ExtName)))
                    {
                        FileNameList.Add(objFileInfo.Name);
                    }
                }
                
            }
            // Reset after every call, nested calls included.
            IsRename = false;
        }
    }
}
