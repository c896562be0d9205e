/*
 * Drives a full conversion through the form. Two dropped folders become two rows, each row gets
 * its own format and compression, and btnSwitch starts the job. The test then checks the per-image
 * headers, the merged binary, and the address, index, merge and attribute files against byte
 * counts computed from the PNG sizes. It finishes with a smaller run that has one image and the
 * default header folder.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class ConvertTests
    {
        [Fact]
        public void ConvertMakesHeadersBinariesAndMergedFilesWithEachRowsFormatAndCompression()
        {
            string root = FormHost.NewDir(), output = Path.Combine(root, "out");
            FormHost.Png(Path.Combine(root, "one", "a.png"), 4, 2);
            FormHost.Png(Path.Combine(root, "one", "b.png"), 3, 5);
            FormHost.Png(Path.Combine(root, "two", "c.png"), 6, 7);
            Directory.CreateDirectory(output);
            using (var host = new FormHost("", output, "Headers"))
            {
                host.Drop(host.Form, Path.Combine(root, "one"), Path.Combine(root, "two"));
                host.Run(() =>
                {
                    // Row 0 holds a.png and b.png; format index 0 and compression index 4 appear
                    // in b.h as RGB565 and RLE, while row 1 gives c.png RGB888 and RLA.
                    host.Control<ComboBox>("BMPCombo0").SelectedIndex = 0;
                    host.Control<ComboBox>("COMPCombo0").SelectedIndex = 4;
                    host.Control<ComboBox>("BMPCombo1").SelectedIndex = 3;
                    host.Control<ComboBox>("COMPCombo1").SelectedIndex = 2;
                    host.Control<Button>("btnSwitch").PerformClick();
                });
                // The conversion finishes asynchronously, so the test polls until the attribute
                // file exists and the private StartSwitch flag is false again.
                host.WaitFor(() => System.IO.File.Exists(Path.Combine(output, "PictureAttribute.h")) && !(bool)host.Field("StartSwitch"));
            }
            string headers = Path.Combine(output, "Headers");
            Assert.Equal(new[] { "a.h", "b.h", "c.h" }, Directory.GetFiles(headers).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Contains("format RGB565, compression RLE", System.IO.File.ReadAllText(Path.Combine(headers, "b.h")));
            Assert.Contains("format RGB888, compression RLA", System.IO.File.ReadAllText(Path.Combine(headers, "c.h")));
            // 4x2 and 3x5 pixels at 2 bytes, 6x7 at 3 bytes.
            Assert.Equal(8 * 2 + 15 * 2 + 42 * 3, new FileInfo(Path.Combine(output, "image.bin")).Length);
            // The ROM image must equal image.bin byte for byte.
            Assert.Equal(System.IO.File.ReadAllBytes(Path.Combine(output, "image.bin")), System.IO.File.ReadAllBytes(Path.Combine(output, "romData.bin")));
            // Offsets are cumulative byte counts: a takes 8 pixels at 2 bytes, so b starts at 16
            // (0x10); b adds 30, so c starts at 46 (0x2E).
            Assert.Equal(new[] { "#define a 0x00000000", "#define b 0x00000010", "#define c 0x0000002E" }, Lines(output, "image_address.h"));
            Assert.Equal(new[] { "#define a 0x00000000+0x40000000", "#define b 0x00000010+0x40000000", "#define c 0x0000002E+0x40000000" }, Lines(output, "image_address400.h"));
            Assert.Equal(new[] { "#define a 0", "#define b 1", "#define c 2" }, Lines(output, "image_Index.h"));
            Assert.Equal(new[] { ",{0x00000000,{", "4, 2,", "}}", ",{0x00000010,{", "3, 5,", "}}", ",{0x0000002E,{", "6, 7,", "}}" }, Lines(output, "Merge.h"));
            string attributes = System.IO.File.ReadAllText(Path.Combine(output, "PictureAttribute.h"));
            // Each pair after the 1AutoCreate marker lists height before width, so the 4x2 image
            // gives {2,    4}.
            Assert.Equal(new[] { "{2,    4}", "{5,    3}", "{7,    6}" },
                Regex.Matches(attributes.Substring(attributes.IndexOf("1AutoCreate")), @"\{\d+,\s+\d+\}").Cast<Match>().Select(m => m.Value));
            Assert.True(attributes.IndexOf("{7,    6}") < attributes.IndexOf("AutoCreate Code End"));

            // One image gives a one-line image_address.h.
            FormHost.Png(Path.Combine(root, "single", "d.png"), 2, 2);
            output = Path.Combine(root, "out1");
            Directory.CreateDirectory(output);
            using (var host = new FormHost("", output))
            {
                host.Drop(host.Form, Path.Combine(root, "single"));
                host.Run(() => host.Control<Button>("btnSwitch").PerformClick());
                host.WaitFor(() => System.IO.File.Exists(Path.Combine(output, "PictureAttribute.h")) && !(bool)host.Field("StartSwitch"));
            }
            Assert.Equal(new[] { ",{0x00000000,{", "2, 2,", "}}" }, Lines(output, "Merge.h"));
        }

        /// <summary>
        /// Trims every line and drops blank ones, so the assertions ignore indentation and empty
        /// lines.
        /// </summary>
        static string[] Lines(string folder, string file)
        {
            return System.IO.File.ReadAllLines(Path.Combine(folder, file)).Select(l => l.Trim()).Where(l => l != "").ToArray();
        }
    }
}
