/*
 * Test helpers for driving the Windows Forms windows under Xvfb: each UI test runs on its own STA
 * thread with the Windows Forms synchronization context, so the program's async handlers resume
 * on that thread as they do in the program. Modal dialogs (message boxes, the analysis panel, file
 * dialogs) are answered from a timer that ticks inside their modal loop.
 */
using System.Reflection;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DeployForge.Tests;

internal static class Ui
{
    /// <summary>
    /// Runs the body on a new STA thread and rethrows what it threw
    /// </summary>
    public static void Run(Action body)
    {
        Exception? error = null;
        var thread = new Thread(() =>
        {
            try
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                body();
            }
            catch (Exception ex)
            {
                error = ex;
            }
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        thread.Join();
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
    /// once; returns the captions of those forms in the order they opened
    /// </summary>
    public static List<string> Answering(Action<Form> answer, Action action)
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
    /// Gets a message box's text (Mono keeps it in a field of its message box form)
    /// </summary>
    public static string MessageText(Form form) =>
        form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(form) as string ?? form.Text;
}
