using DeployForge.Forms;

namespace DeployForge.Tests;

public class MainFormTests
{
    [Fact]
    public void Start_LogReportsToolLookupAndInitialized()
    {
        Ui.Run(() =>
        {
            using var form = new MainForm();
            form.Show();
            var log = Ui.Find<TextBox>(form, "txtLogs").Text;
            Assert.Contains("IntuneWinAppUtil.exe detected at:", log);
            Assert.Contains("DeployForge initialized", log);
        });
    }
}
