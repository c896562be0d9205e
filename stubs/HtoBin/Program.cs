/*
 * Stand-in for the outside packer HtoBin.exe, which can't be had here.
 * HtoBin.exe <header folder>, started in the output folder: packs the pixel bytes (the hex
 * bytes after "color / index data") of every header in the folder, in name order, into image.bin
 * and writes image_address.h with one "#define <name> 0x<offset>" line per header.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace HtoBin
{
    static class Program
    {
        static int Main(string[] args)
        {
            StringBuilder defines = new StringBuilder();
            string[] headers = Directory.GetFiles(args[0], "*.h").OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal).ToArray();
            using (FileStream bin = new FileStream("image.bin", FileMode.Create, FileAccess.Write))
            {
                foreach (string header in headers)
                {
                    defines.AppendLine("#define " + Path.GetFileNameWithoutExtension(header) + " 0x" + bin.Position.ToString("X8"));
                    string text = System.IO.File.ReadAllText(header);
                    int start = text.IndexOf("/* color / index data */");
                    foreach (string token in text.Substring(start).Split(new[] { ' ', ',', '\r', '\n', '}', ';' }, StringSplitOptions.RemoveEmptyEntries))
                        if (token.StartsWith("0x"))
                            bin.WriteByte(byte.Parse(token.Substring(2), NumberStyles.HexNumber));
                }
                Console.WriteLine(headers.Length + " headers packed into image.bin, " + bin.Position + " bytes");
            }
            System.IO.File.WriteAllText("image_address.h", defines.ToString());
            return 0;
        }
    }
}
