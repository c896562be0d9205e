/*
 * Stand-in for the Windows shell Explorer.exe, which can't be had here.
 * Explorer.exe /select,<path> prints one line naming the folder it would show, and does nothing more.
 */
using System;

namespace Explorer
{
    static class Program
    {
        static int Main(string[] args)
        {
            string path = string.Join(" ", args);
            if (path.StartsWith("/select,"))
                path = path.Substring("/select,".Length);
            Console.WriteLine("Explorer: would show " + path);
            return 0;
        }
    }
}
