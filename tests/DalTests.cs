/*
 * Exercises the DAL helpers directly, without the form. It covers list and text file round trips,
 * search by extension, number and hex parsing, the day log, Config.XML access, overlay drawing and
 * the serial error event. Each test works in its own temp folder from FormHost.NewDir, and the
 * tests that touch logging point DAL.Log.LocalPath there first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using DAL;
using Xunit;

namespace Tests
{
    public class DalTests
    {
        [Fact]
        public void FileListRoundTripAndSearchByExtension()
        {
            string dir = FormHost.NewDir(), path = Path.Combine(dir, "lines.txt");
            DAL.File.ListToFile(new List<string> { "first", "  second" }, path);
            List<string> lines;
            DAL.File.FileToList(out lines, path);
            // FileToList keeps a line's leading spaces, and only the first two entries are
            // checked; FileToSb drops those spaces.
            Assert.Equal(new[] { "first", "  second" }, lines.GetRange(0, 2));
            StringBuilder sb;
            DAL.File.FileToSb(out sb, path);
            Assert.StartsWith("first" + Environment.NewLine + "second" + Environment.NewLine, sb.ToString());

            System.IO.File.WriteAllText(Path.Combine(dir, "b.c"), "");
            System.IO.File.WriteAllText(Path.Combine(dir, "c.h"), "");
            DAL.File.SearchFile(dir, ".txt");
            // FileNameList holds bare names, and only those ending in .txt, so b.c and c.h are
            // left out.
            Assert.Equal(new[] { "lines.txt" }, DAL.File.FileNameList);
        }

        [Fact]
        public void FunctionParsesAndConvertsHex()
        {
            Assert.True(Function.IsNumber("-2147483648"));
            // IsNumber accepts the Int32 minimum but rejects a value above the Int32 range and a
            // string containing a letter.
            Assert.False(Function.IsNumber("3000000000"));
            Assert.False(Function.IsNumber("12a"));
            // The space between pairs is skipped and the lone trailing digit 2 is dropped.
            Assert.Equal(new byte[] { 0x0A, 0x1B }, Function.HexToByte("0A 1B 2"));
            byte[] msg = { 1, 2, 3, 4, 5 };
            // Here three bytes are taken from index 1; a count of 0 from index 3 takes the rest of
            // the array, and a 1 as third argument reverses the whole array.
            Assert.Equal("020304", Function.ByteToHex(msg, 3, 0, 1));
            Assert.Equal("0405", Function.ByteToHex(msg, 0, 0, 3));
            Assert.Equal("0504030201", Function.ByteToHex(msg, 0, 1));
        }

        [Fact]
        public void LogAppendsUnderLocalPath()
        {
            DAL.Log.LocalPath = FormHost.NewDir();
            DAL.Log.WriteLog("first");
            DAL.Log.WriteLog("second");
            DAL.Log.WriteText("plain", "named.txt");
            string day = DateTime.Now.ToString("yyyyMMdd") + ".txt";
            string[] log = System.IO.File.ReadAllLines(Path.Combine(DAL.Log.LocalPath, "LOG", day), Encoding.Unicode);
            Assert.Equal(2, log.Length);
            // Each WriteLog call adds one line to the UTF-16 day file, with the message after four
            // spaces.
            Assert.EndsWith("    second", log[1]);
            Assert.Equal(new[] { "plain" }, System.IO.File.ReadAllLines(Path.Combine(DAL.Log.LocalPath, "LOG", "named.txt"), Encoding.Unicode));
        }

        [Fact]
        public void XmlWritesAndReadsConfigValues()
        {
            Environment.CurrentDirectory = FormHost.NewDir();
            DAL.Log.LocalPath = Environment.CurrentDirectory;
            // ReadXML gives an empty string both when Config.XML is absent and when the key is
            // missing.
            Assert.Equal("", XMLClass.ReadXML("ToolsFile"));
            System.IO.File.WriteAllText("Config.XML", "<Config><ToolsFile>old</ToolsFile></Config>");
            XMLClass.WriteXML("ToolsFile", "new");
            Assert.Equal("new", XMLClass.ReadXML("ToolsFile"));
            Assert.Equal("", XMLClass.ReadXML("Missing"));
        }

        [Fact]
        public void WaterMarkDrawsEachOverlayWithItsMagentaTransparent()
        {
            string dir = FormHost.NewDir();
            var body = new Bitmap(10, 10);
            body.SetResolution(96, 96);
            using (Graphics g = Graphics.FromImage(body)) g.Clear(Color.White);
            body.SetPixel(9, 9, Color.FromArgb(255, 0, 255));
            string red = Path.Combine(dir, "red.png"), blue = Path.Combine(dir, "blue.png");
            Fill(red, Color.Red);
            Fill(blue, Color.Blue);
            var places = new[]
            {
                new Picture.favoriteImage { imagePath = red, x = 1, y = 2 },
                new Picture.favoriteImage { imagePath = Path.Combine(dir, "none.png"), x = 0, y = 0 },
                new Picture.favoriteImage { imagePath = blue, x = 6, y = 5 }
            };
            // The middle entry names a file that doesn't exist; (0,0) stays white and the blue
            // overlay after it is still drawn.
            var result = (Bitmap)Picture.generateWinterMark(body, places);
            Assert.Equal(Color.Red.ToArgb(), result.GetPixel(1, 2).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), result.GetPixel(6, 5).ToArgb());
            Assert.Equal(Color.White.ToArgb(), result.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.White.ToArgb(), result.GetPixel(3, 4).ToArgb());
            // Each overlay's magenta corner lets the base show through; the base's own magenta stays.
            Assert.Equal(Color.White.ToArgb(), result.GetPixel(2, 3).ToArgb());
            Assert.Equal(Color.White.ToArgb(), result.GetPixel(7, 6).ToArgb());
            Assert.Equal(Color.FromArgb(255, 0, 255).ToArgb(), result.GetPixel(9, 9).ToArgb());
        }

        static void Fill(string path, Color color)
        {
            using (var b = new Bitmap(2, 2))
            {
                using (Graphics g = Graphics.FromImage(b)) g.Clear(color);
                // Each 2x2 overlay has magenta at (1,1), which lands on (2,3) for red and (7,6)
                // for blue.
                b.SetPixel(1, 1, Color.FromArgb(255, 0, 255));
                b.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        [Fact]
        public void SerialReportsAPortThatCannotOpen()
        {
            DAL.Log.LocalPath = FormHost.NewDir();
            string error = null;
            var done = new ManualResetEvent(false);
            var serial = new SerialClass(new SerialParameter { PortName = "/dev/ttyNONE9" });
            serial.OnErrorMsgHandle += message => { error = message; done.Set(); };
            // The handler is attached only after the constructor returns, so the error has to
            // arrive later; the wait gives up after five seconds.
            Assert.True(done.WaitOne(5000));
            // The message opens with the port name, then the default settings of 19200 baud and no
            // parity.
            Assert.StartsWith("/dev/ttyNONE9  BaudRate:19200 Parity: None", error);
        }
    }
}
