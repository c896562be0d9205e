/*
 * Drives the form's jobs through FormHost the way a user would: dropping folders and files, typing
 * paths, and clicking buttons and menu items. Each test builds its input in a fresh temp folder
 * and lets the job run on the UI thread. After the host closes, it checks the files written next
 * to the input, Config.XML, or the day log the form keeps under its startup folder. The last tests
 * call static helpers directly, one of them through reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class FormJobTests
    {
        static string TodaysLog()
        {
            // The form logs under its startup folder in UTF-16, not under the tests' temp folders;
            // an absent file reads as empty.
            string file = Path.Combine(FormHost.StartupPath, "LOG", DateTime.Now.ToString("yyyyMMdd") + ".txt");
            return System.IO.File.Exists(file) ? System.IO.File.ReadAllText(file, Encoding.Unicode) : "";
        }

        [Fact]
        public void DropAddsOneRowPerNewFolder()
        {
            string root = FormHost.NewDir(), one = Path.Combine(root, "one"), two = Path.Combine(root, "two"), file = Path.Combine(root, "f.png");
            Directory.CreateDirectory(one);
            Directory.CreateDirectory(two);
            FormHost.Png(file, 2, 2);
            using (var host = new FormHost("", ""))
            {
                // Chosen before the drop, this compression (RLAD at index 3) becomes the default
                // of every new row.
                host.Run(() => host.Control<ComboBox>("comboCompress").SelectedIndex = 3);
                // The plain file is skipped, so only folders become rows, and dropping one a
                // second time adds nothing.
                host.Drop(host.Form, one, file, two);
                host.Drop(host.Form, one);
                Assert.Equal(new[] { "BMPCombo0", "BMPCombo1" }, host.Form.Controls.Cast<Control>().Select(c => c.Name).Where(n => n.StartsWith("BMPCombo")));
                Assert.Equal(two, host.Control<TextBox>("BMPTXT1").Text);
                // Rows are 30 pixels apart, so row 1 sits at 170 with row 0 at 140.
                Assert.Equal(170, host.Control<TextBox>("BMPTXT1").Top);
                Assert.Equal("ARGB8888", host.Control<ComboBox>("BMPCombo1").Text);
                Assert.Equal("RLAD", host.Control<ComboBox>("COMPCombo1").Text);
            }
        }

        [Fact]
        public void OutputFolderIsSavedTrimmedFromEnterAndFromDrop()
        {
            using (var host = new FormHost("", ""))
            {
                TextBox box = host.Control<TextBox>("textSaveDir");
                // The trailing backslash is cut off before the path is stored as SaveDirectory.
                host.Run(() => box.Text = "/typed/out\\");
                host.Raise(box, "KeyDown", new KeyEventArgs(Keys.Enter));
                Assert.Equal("/typed/out", DAL.XMLClass.ReadXML("SaveDirectory"));
                // Only the first dropped path is used; it is trimmed the same way and also shown
                // in the box.
                host.Drop(box, "/dropped/out\\", "/ignored");
                Assert.Equal("/dropped/out", box.Text);
                Assert.Equal("/dropped/out", DAL.XMLClass.ReadXML("SaveDirectory"));
            }
        }

        [Fact]
        public void ConverterPathIsSavedFromEnterAndFromDrop()
        {
            using (var host = new FormHost("", ""))
            {
                TextBox box = host.Control<TextBox>("textToolsFile");
                // Unlike the output folder, the converter path is stored exactly as given.
                host.Run(() => box.Text = "/typed/conv.exe");
                host.Raise(box, "KeyDown", new KeyEventArgs(Keys.Enter));
                Assert.Equal("/typed/conv.exe", DAL.XMLClass.ReadXML("ToolsFile"));
                host.Drop(box, "/dropped/conv.exe");
                Assert.Equal("/dropped/conv.exe", DAL.XMLClass.ReadXML("ToolsFile"));
            }
        }

        [Fact]
        public void CheckLogsOnlyImagesWithAnOddSide()
        {
            string root = FormHost.NewDir();
            FormHost.Png(Path.Combine(root, "even.png"), 4, 2);
            // An odd width or an odd height is enough to be logged, images in subfolders are
            // checked too, and the 4x2 image is not logged.
            FormHost.Png(Path.Combine(root, "wide.png"), 3, 4);
            FormHost.Png(Path.Combine(root, "sub", "tall.png"), 4, 5);
            using (var host = new FormHost("", ""))
            {
                host.Drop(host.Form, root);
                host.Run(() => host.Control<Button>("btnCheck").PerformClick());
            }
            string log = TodaysLog();
            // Each hit is logged as its full path, two spaces, then its width and height.
            Assert.Contains(Path.Combine(root, "wide.png") + "  宽：3  高：4", log);
            Assert.Contains(Path.Combine(root, "sub", "tall.png") + "  宽：4  高：5", log);
            Assert.DoesNotContain(Path.Combine(root, "even.png"), log);
        }

        [Fact]
        public void ClearRemovesTheRowsAndTheNextDropStartsAtTheFirstRow()
        {
            string root = FormHost.NewDir();
            foreach (string d in new[] { "one", "two", "three" }) Directory.CreateDirectory(Path.Combine(root, d));
            using (var host = new FormHost("", ""))
            {
                host.Drop(host.Form, Path.Combine(root, "one"), Path.Combine(root, "two"));
                // Clear removes every row control and restarts the row count, so the next folder
                // lands in row 0.
                host.Run(() => host.Control<Button>("btnClear").PerformClick());
                Assert.DoesNotContain(host.Form.Controls.Cast<Control>(), c => c.Name.StartsWith("BMP") || c.Name.StartsWith("COMP"));
                host.Drop(host.Form, Path.Combine(root, "three"));
                Assert.Equal(140, host.Control<TextBox>("BMPTXT0").Top);
                Assert.Equal(Path.Combine(root, "three"), host.Control<TextBox>("BMPTXT0").Text);
            }
        }

        [Fact]
        public void UpdateRleRewritesImagesHAndImagesCAndLogsBadNames()
        {
            string root = FormHost.NewDir();
            // Thirty filler lines come before the entries; the new define is inserted after the
            // fifteenth, which moves the entries from index 30 to 31.
            var h = Enumerable.Range(1, 30).Select(i => "// line " + i).ToList();
            // The broken line carries the folder's hash, which ties its log entry to this run in
            // the shared day log; the line after the blank one must not be parsed.
            h.AddRange(new[] { "    Logo X10_Y20,", "    Logo X11_Y21,", "    Broken" + root.GetHashCode(), "", "    after" });
            System.IO.File.WriteAllLines(Path.Combine(root, "images.h"), h);
            System.IO.File.WriteAllLines(Path.Combine(root, "images.c"), new[] { "/*0001*/Logo X10_Y20.bin, 0u, 0u, 0u, 0u, Font, 0},", "/*0002*/Plain.bin, 0u, 0u, 0u, 0u, Font, 0}," });
            FormHost.Png(Path.Combine(root, "Image", "Logo X10_Y20.png"), 6, 3);
            using (var host = new FormHost("", ""))
            {
                host.Drop(host.Form, root);
                // Returns once Explorer was started on the log folder and the box "Images 文件转换完毕" was closed.
                host.Menu("MenuUpdateRLE");
            }
            string[] lines = System.IO.File.ReadAllLines(Path.Combine(root, "images.h"));
            Assert.Equal("// line 15", lines[14]);
            Assert.Equal("#define rle     33u", lines[15]);
            // Both entries lose their indentation and X/Y suffix and end up with the same name,
            // which is why the duplicate is logged.
            Assert.Equal(new[] { "Logo,", "Logo," }, lines.Skip(31).Take(2));
            string log = TodaysLog();
            Assert.Contains("Logo 重名", log);
            Assert.Contains("    Broken" + root.GetHashCode() + " 格式解析错误", log);
            Assert.DoesNotContain("after 格式解析错误", log);
            string c = System.IO.File.ReadAllText(Path.Combine(root, "images.c"));
            // The entry whose .bin has a PNG in the Image folder takes x and y from its X10_Y20
            // suffix, width 6 and height 3 from the image, and rle in place of Font; Plain has no
            // image and is left as it was.
            Assert.Contains("/*0001*/Logo X10_Y20.bin, 10u, 20u, 6u, 3u, rle, 0},", c);
            Assert.Contains("/*0002*/Plain.bin, 0u, 0u, 0u, 0u, Font, 0},", c);
        }

        [Fact]
        public void ExchangeFileMergesTheFoldersCFilesIntoImagesH()
        {
            string root = FormHost.NewDir();
            System.IO.File.WriteAllLines(Path.Combine(root, "Logo X10_Y20.c"), new[] { "const unsigned char Logo X10_Y20[] = {0x00,0x01,0x0A,0x0B,0x0C,0x0D,0xFF,", "0x01, 0x02};" });
            System.IO.File.WriteAllLines(Path.Combine(root, "Icon.c"), new[] { "const unsigned char Icon[] = {0x00,0x01,0x02,0x03,0x04,0x05,", "0x09};" });
            using (var host = new FormHost("", ""))
            {
                host.Drop(host.Form, root);
                host.Menu("MenuExchangeFile");
            }
            string[] lines = System.IO.File.ReadAllLines(Path.Combine(root, "images.h"));
            // Array names lose the X/Y suffix, and each first line keeps only the four values
            // after the first two, so Logo's 0xFF goes too; the second line is copied unchanged.
            int logo = Array.IndexOf(lines, "const unsigned char Logo[] = {0x0A,0x0B,0x0C,0x0D,");
            int icon = Array.IndexOf(lines, "const unsigned char Icon[] = {0x02,0x03,0x04,0x05,");
            Assert.Equal("0x01, 0x02};", lines[logo + 1]);
            Assert.Equal("0x09};", lines[icon + 1]);
        }

        [Fact]
        public void LocalBuildsImagesHAndImagesCFromPicIndexAndTheTemplates()
        {
            string root = FormHost.NewDir();
            // The defines mix a name with an X/Y part inside it, one with the X/Y part after a
            // space, and plain names, some with a trailing comment.
            System.IO.File.WriteAllLines(Path.Combine(root, "PicIndex.h"), new[] {
                "#define PIC_X10_Y20_A 0x1000 /*a*/", "#define LOGO X30_Y40 0x2000", "#define ICON 0x3000 /*i*/", "#define BG 0x4000" });
            using (var host = new FormHost("", ""))
            {
                host.Drop(host.Form, root);
                host.Menu("MenuLocal");
            }
            string[] h = System.IO.File.ReadAllLines(Path.Combine(root, "images.h"));
            // images.h keeps PIC_X10_Y20_A whole but cuts LOGO X30_Y40 at the space.
            Assert.Equal(new[] { "{", "PIC_X10_Y20_A,", "LOGO,", "ICON,", "BG,", "    IMAGE_COUNT" }, h.Skip(27).Take(6));
            string[] c = System.IO.File.ReadAllLines(Path.Combine(root, "images.C"));
            // In images.C each entry takes its coordinates from the X/Y parts, 0,0 when there are
            // none, and its address plus 0x80000000.
            Assert.Equal(new[] { "{", "{ /*PIC_X10_Y20_A*/10,20,(0x1000+0x80000000 )},", "{ /*LOGO*/30,40,(0x2000+0x80000000 )},",
                "{/*ICON*/ 0,0,(0x3000+0x80000000 )},", "{/*BG*/ 0,0,(0x4000+0x80000000 )},", "};" }, c.Skip(6).Take(6));

            // Without the templates the menu only says so.
            string templates = Path.Combine(FormHost.StartupPath, "Template");
            // The templates are moved aside so the menu writes no images.h; the finally block puts
            // them back even when an assertion fails.
            Directory.Move(templates, templates + ".off");
            try
            {
                System.IO.File.Delete(Path.Combine(root, "images.h"));
                using (var host = new FormHost("", ""))
                {
                    host.Drop(host.Form, root);
                    host.Menu("MenuLocal");
                }
                Assert.False(System.IO.File.Exists(Path.Combine(root, "images.h")));
            }
            finally
            {
                Directory.Move(templates + ".off", templates);
            }
        }

        [Fact]
        public void SearchObjectTurnsLineCommentsIntoBlockCommentsInEveryFolder()
        {
            string root = FormHost.NewDir();
            Directory.CreateDirectory(Path.Combine(root, "sub"));
            System.IO.File.WriteAllText(Path.Combine(root, "top.c"), "int a; // top\r\n");
            System.IO.File.WriteAllText(Path.Combine(root, "sub", "leaf.h"), "int b; // leaf\r\n");
            // SearchObject.SearchDir is reached through reflection and runs on the test thread,
            // without the form.
            typeof(SwitchBMP.SwitchBMP).Assembly.GetType("SwitchBMP.SearchObject").GetMethod("SearchDir").Invoke(null, new object[] { root });
            // The line comment becomes a block comment in the top folder's .c file and in the
            // subfolder's .h file alike.
            Assert.Equal("int a; /* top*/", System.IO.File.ReadAllLines(Path.Combine(root, "top.c"))[0]);
            Assert.Equal("int b; /* leaf*/", System.IO.File.ReadAllLines(Path.Combine(root, "sub", "leaf.h"))[0]);
        }

        [Fact]
        public void BinToMemTurnsPicDataIntoOneArrayPerDefine()
        {
            string root = FormHost.NewDir();
            // B lies 16 past A and C lies 8 past B.
            System.IO.File.WriteAllLines(Path.Combine(root, "PicIndex.h"), new[] { "#define A 0x0100", "#define B 0x0110", "#define C 0x0118" });
            // 59 bytes, each equal to its own index, so every output value shows the file offset
            // it came from.
            System.IO.File.WriteAllBytes(Path.Combine(root, "PicData.bin"), Enumerable.Range(0, 32 + 16 + 8 + 3).Select(i => (byte)i).ToArray());
            using (var host = new FormHost("", ""))
            {
                host.Drop(host.Form, root);
                host.Menu("MenuBinToMem");
            }
            string h = System.IO.File.ReadAllText(Path.Combine(root, "images.h"));
            // A's data starts at file offset 32 (0x20) and its size is the gap to B's address; B
            // follows at 48, and C, the last define, takes the 3 bytes left at the end of the
            // file.
            Assert.Contains("unsigned char A[16] = {\r\n     0x20, 0x21,", h);
            Assert.Contains("0x2E, 0x2F, \r\n     };", h);
            Assert.Contains("unsigned char B[8] = {\r\n     0x30,", h);
            Assert.Contains("unsigned char C[3] = {\r\n     0x38, 0x39, 0x3A, };", h);
        }

        [Fact]
        public void HexToByteAndByteReverse()
        {
            Assert.Equal(new byte[] { 0x0A, 0x1B }, SwitchBMP.SwitchBMP.HexToByte("0A 1B 2"));
            // ByteReverse swaps each pair of bytes after padding an odd-length input with a zero,
            // so {1,2,3} becomes {2,1,0,3}.
            Assert.Equal(new byte[] { 2, 1, 0, 3 }, SwitchBMP.SwitchBMP.ByteReverse(new byte[] { 1, 2, 3 }));
        }
    }
}
