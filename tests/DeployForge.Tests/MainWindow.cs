/*
 * The main window as a test drives it: created and shown like Program.Main does, its buttons and
 * menu items clicked through their handlers, and closed (which removes its log subscription) at
 * the end of the test.
 */
using DeployForge.Forms;

namespace DeployForge.Tests;

internal sealed class MainWindow : IDisposable
{
    public MainForm Form { get; } = new();

    public MainWindow() => Form.Show();

    public string Text(string textBox) => Ui.Find<TextBox>(Form, textBox).Text;

    public void Type(string textBox, string text) => Ui.Find<TextBox>(Form, textBox).Text = text;

    /// <summary>
    /// Clicks a button or menu item and answers the dialogs it opens until the buttons are enabled
    /// again; returns the dialogs' captions
    /// </summary>
    public List<string> Click(string handler, Action<Form>? answer = null) =>
        Ui.Answering(answer ?? (f => Ui.Close(f)), () =>
        {
            Ui.Click(Form, handler);
            Ui.WaitFor(() => Ui.Find<Button>(Form, "btnAnalyze").Enabled);
        });

    /// <summary>
    /// Picks the installer through the Browse... button's file dialog
    /// </summary>
    public void PickInstaller(string path) => Click("btnBrowseInstaller_Click", f => Ui.AnswerFile(f, path));

    public void Dispose() => Form.Close();
}
