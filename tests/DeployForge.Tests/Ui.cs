/*
 * Test helpers for driving the Windows Forms windows under Xvfb: every UI test runs on one STA
 * thread with the Windows Forms synchronization context, so the program's async handlers resume
 * on that thread as they do in the program. Modal dialogs (message boxes, the analysis panel, file
 * dialogs) are answered from a timer that ticks inside their modal loop.
 */
using System.Reflection;
using Xunit.Abstractions;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("DeployForge.Tests.LastCollectionOrderer", "DeployForge.Tests")]

namespace DeployForge.Tests;

/// <summary>
/// Runs the collection named "Last" after all others: under Mono, Application.Exit leaves later
/// windows without working async continuations, so the exit test must be the last UI test
/// </summary>
public class LastCollectionOrderer : ITestCollectionOrderer
{
    public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections) =>
        testCollections.OrderBy(c => c.DisplayName == "Last");
}

internal static class Ui
{
    /// <summary>
    /// The one STA thread that runs every UI test body: Mono's Windows Forms synchronization
    /// context marshals through a control bound to the first thread that used it
    /// </summary>
    private static readonly System.Collections.Concurrent.BlockingCollection<Action> Bodies = StartUiThread();

    private static System.Collections.Concurrent.BlockingCollection<Action> StartUiThread()
    {
        var bodies = new System.Collections.Concurrent.BlockingCollection<Action>();
        var thread = new Thread(() =>
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            foreach (var body in bodies.GetConsumingEnumerable()) body();
        }) { IsBackground = true };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        return bodies;
    }

    /// <summary>
    /// Runs the body on the UI thread and rethrows what it threw
    /// </summary>
    public static void Run(Action body)
    {
        Exception? error = null;
        using var done = new ManualResetEventSlim();
        Bodies.Add(() =>
        {
            try
            {
                body();
            }
            catch (Exception ex)
            {
                error = ex;
            }
            finally
            {
                done.Set();
            }
        });
        done.Wait();
        if (error != null) throw new Xunit.Sdk.XunitException($"UI test failed: {error}");
    }

    /// <summary>
    /// Pumps messages until the condition holds, failing after the timeout
    /// </summary>
    public static void WaitFor(Func<bool> condition, int seconds = 60)
    {
        var end = DateTime.Now.AddSeconds(seconds);
        while (!condition())
        {
            if (DateTime.Now > end) throw new TimeoutException("Condition not met in time");
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    /// <summary>
    /// Runs the action while every form that opens on top of the known ones is handed to answer,
    /// once, until at least the given number of them opened; returns their captions in the order
    /// they opened
    /// </summary>
    public static List<string> Answering(Action<Form> answer, Action action, int dialogs = 0)
    {
        var known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
        var captions = new List<string>();
        using var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (_, _) =>
        {
            foreach (var form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!form.Visible || !known.Add(form)) continue;
                captions.Add(form.Text);
                answer(form);
            }
        };
        timer.Start();
        action();
        WaitFor(() => captions.Count >= dialogs);
        timer.Stop();
        return captions;
    }

    /// <summary>
    /// Answers a message box or dialog with the given result
    /// </summary>
    public static void Close(Form form, DialogResult result = DialogResult.OK) => form.DialogResult = result;

    /// <summary>
    /// Gets a control of a form by name
    /// </summary>
    public static T Find<T>(Control form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

    /// <summary>
    /// Calls a form's event handler, as a click on its control does
    /// </summary>
    public static void Click(object form, string handler) =>
        form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)!
            .Invoke(form, new object?[] { null, EventArgs.Empty });

    /// <summary>
    /// Answers a file dialog with a typed full path, as a user does in its file name box
    /// </summary>
    public static void AnswerFile(Form dialog, string path)
    {
        Controls<ComboBox>(dialog).Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
        Controls<Button>(dialog).Single(b => b.Text is "Open" or "Save").PerformClick();
    }

    /// <summary>
    /// Answers a folder dialog by picking the user's home folder (Personal)
    /// </summary>
    public static void AnswerHomeFolder(Form dialog)
    {
        var tree = Controls<TreeView>(dialog).Single();
        tree.SelectedNode = tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Single(n => n.Text == "Personal");
        Controls<Button>(dialog).Single(b => b.Text == "OK").PerformClick();
    }

    private static IEnumerable<T> Controls<T>(Control parent) =>
        parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls<Control>(c))).OfType<T>();

    /// <summary>
    /// Gets a message box's text (Mono keeps it in a field of its message box form)
    /// </summary>
    public static string MessageText(Form form) =>
        form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(form) as string ?? form.Text;
}
