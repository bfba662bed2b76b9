using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs wizard code on its own STA thread, as Main does, and scripts the user's steps from a
/// timer on that thread, so they also run while a modal dialog is open.
/// </summary>
internal static class Ui
{
    internal static void Run(Action body)
    {
        Exception error = null;
        Thread thread = new Thread(() =>
        {
            try { body(); }
            catch (Exception e) { error = e; }
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        Assert.True(thread.Join(TimeSpan.FromSeconds(90)), "the UI thread did not finish");
        if (error != null)
        {
            throw new Exception("failed on the UI thread", error);
        }
    }

    /// <summary>
    /// Each step returns false until it could act; steps run in order. Past the time limit, or on
    /// an exception, every form is closed so that the modal loops end.
    /// </summary>
    internal static void Script(Action show, params Func<bool>[] steps)
    {
        Queue<Func<bool>> pending = new Queue<Func<bool>>(steps);
        Exception error = null;
        DateTime limit = DateTime.Now.AddSeconds(40);
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            try
            {
                while (pending.Count > 0 && pending.Peek()())
                {
                    pending.Dequeue();
                }
                if (pending.Count > 0 && DateTime.Now > limit)
                {
                    throw new TimeoutException("step " + (steps.Length - pending.Count + 1) + " never became possible");
                }
            }
            catch (Exception ex)
            {
                error = ex;
                pending.Clear();
                foreach (Form form in Application.OpenForms.Cast<Form>().Reverse().ToList())
                {
                    form.Close();
                }
            }
            if (pending.Count == 0)
            {
                timer.Stop();
            }
        };
        timer.Start();
        show();
        timer.Dispose();
        if (error != null)
        {
            throw new Exception("script failed", error);
        }
        Assert.Empty(pending);
    }

    internal static T Form<T>() where T : Form
    {
        return Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible);
    }

    internal static IEnumerable<Control> All(Control root)
    {
        foreach (Control child in root.Controls)
        {
            yield return child;
            foreach (Control grandChild in All(child))
            {
                yield return grandChild;
            }
        }
    }

    internal static T Find<T>(Control root) where T : Control
    {
        return All(root).OfType<T>().FirstOrDefault(c => c.Visible);
    }

    /// <summary>
    /// The visible button with this text, mnemonic and padding aside.
    /// </summary>
    internal static Button Button(Control root, string text)
    {
        return All(root).OfType<Button>().FirstOrDefault(b => b.Visible && b.Text.Replace("&", "").Trim() == text);
    }

    internal static bool Click(Control root, string text)
    {
        Button button = root == null ? null : Button(root, text);
        if (button == null || !button.Enabled)
        {
            return false;
        }
        // Clicked after the timer's tick, so a modal dialog that the click opens does not hold
        // the tick up.
        button.BeginInvoke((MethodInvoker)button.PerformClick);
        return true;
    }

    /// <summary>
    /// The text shown in a dialog's message.
    /// </summary>
    internal static string Message(Form dialog)
    {
        return string.Join("\n", All(dialog).OfType<RichTextBox>().Select(r => r.Text));
    }
}
