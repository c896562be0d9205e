/*
 * Checks how a form host fills its converter-path and save-directory boxes and what it stores
 * under the ToolsFile key, both when the converter path exists and when it does not.
 */
using System.IO;
using DAL;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsConfigAndSavesConverterBesideProgramWhenMissing()
        {
            using (var host = new FormHost("/no/such/tool.exe", "/some/out"))
            {
                // The expected path is joined with a backslash, not Path.Combine.
                string beside = FormHost.StartupPath + "\\ResourceGenerator.exe";
                Assert.Equal(beside, host.Control<System.Windows.Forms.TextBox>("textToolsFile").Text);
                Assert.Equal("/some/out", host.Control<System.Windows.Forms.TextBox>("textSaveDir").Text);
                Assert.Equal(beside, XMLClass.ReadXML("ToolsFile"));
            }
        }

        [Fact]
        public void StartKeepsAnExistingConverter()
        {
            string tool = Path.Combine(FormHost.NewDir(), "conv.exe");
            // An empty file is enough for the path to count as existing.
            System.IO.File.WriteAllText(tool, "");
            using (var host = new FormHost(tool, ""))
            {
                Assert.Equal(tool, host.Control<System.Windows.Forms.TextBox>("textToolsFile").Text);
                Assert.Equal(tool, XMLClass.ReadXML("ToolsFile"));
            }
        }
    }
}
