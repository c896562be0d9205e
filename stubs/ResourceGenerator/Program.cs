/*
 * Stand-in for the outside converter ResourceGenerator.exe, which can't be had here.
 * ResourceGenerator.exe "<png>" -o"<header>" -n"<name>" -fo<format> [-c<compression>]
 * reads the PNG and writes a C header: its width and height as initializer values between the
 * "const unsigned char" line and the "color / index data" marker, then its pixels in the given
 * format as hex bytes. The compression is only noted in the header.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

namespace ResourceGenerator
{
    static class Program
    {
        static int Main(string[] args)
        {
            string output = "", name = "", format = "ARGB8888", compression = "none";
            foreach (string arg in args)
            {
                if (arg.StartsWith("-o")) output = arg.Substring(2);
                else if (arg.StartsWith("-n")) name = arg.Substring(2);
                else if (arg.StartsWith("-fo")) format = arg.Substring(3);
                else if (arg.StartsWith("-c")) compression = arg.Substring(2);
            }
            using (FileStream fs = new FileStream(args[0], FileMode.Open, FileAccess.Read))
            using (Bitmap image = new Bitmap(fs))
            {
                List<byte> data = new List<byte>();
                for (int y = 0; y < image.Height; y++)
                    for (int x = 0; x < image.Width; x++)
                        data.AddRange(Encode(image.GetPixel(x, y), format));

                StringBuilder sb = new StringBuilder();
                sb.AppendLine("/* " + name + ": " + image.Width + " x " + image.Height + ", format " + format + ", compression " + compression + " */");
                sb.AppendLine("const unsigned char " + name + "[] = {");
                sb.AppendLine("    " + image.Width + ", " + image.Height + ",");
                sb.AppendLine("/* color / index data */");
                for (int i = 0; i < data.Count; i += 16)
                {
                    sb.Append("   ");
                    for (int j = i; j < Math.Min(i + 16, data.Count); j++)
                        sb.Append(" 0x" + data[j].ToString("X2") + ",");
                    sb.AppendLine();
                }
                sb.AppendLine("};");
                System.IO.File.WriteAllText(output, sb.ToString());
                Console.WriteLine(name + ": " + image.Width + "x" + image.Height + " " + format + " -> " + output);
            }
            return 0;
        }

        /// <summary>One pixel in the bytes of the output format, little-endian.</summary>
        static byte[] Encode(Color c, string format)
        {
            switch (format)
            {
                case "RGB565": return BitConverter.GetBytes((ushort)((c.R >> 3) << 11 | (c.G >> 2) << 5 | c.B >> 3));
                case "ARGB4444": return BitConverter.GetBytes((ushort)((c.A >> 4) << 12 | (c.R >> 4) << 8 | (c.G >> 4) << 4 | c.B >> 4));
                case "ARGB1555": return BitConverter.GetBytes((ushort)((c.A >> 7) << 15 | (c.R >> 3) << 10 | (c.G >> 3) << 5 | c.B >> 3));
                case "RGB888": return new byte[] { c.B, c.G, c.R };
                default: return new byte[] { c.B, c.G, c.R, c.A };
            }
        }
    }
}
