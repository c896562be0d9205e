/*
 * Stand-in for the outside tool data_cnv_off.exe, which can't be had here.
 * data_cnv_off.exe <in> <out> writes the ROM image <out> from the packed image <in>, byte for byte.
 */
using System;

namespace data_cnv_off
{
    static class Program
    {
        static int Main(string[] args)
        {
            byte[] data = System.IO.File.ReadAllBytes(args[0]);
            System.IO.File.WriteAllBytes(args[1], data);
            Console.WriteLine(args[1] + ": " + data.Length + " bytes from " + args[0]);
            return 0;
        }
    }
}
