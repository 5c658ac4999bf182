using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PhotoDrivers.Tests
{
    /// <summary>
    /// Makes the host's calls in a new current directory and answers the dialogs they open.
    /// </summary>
    static class Host
    {
        public static void NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "PhotoDrivers." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Directory.SetCurrentDirectory(folder);
        }

        /// <summary>
        /// Runs the call; each answer is tried on the newest open form until it returns true. A
        /// form left open with no answer remaining, or after a failed answer, is closed and fails
        /// the call. Returns the captions of the forms that were shown, in order.
        /// </summary>
        public static List<string> Answer(Action Call, params Func<Form, bool>[] Answers)
        {
            List<string> shown = new List<string>();
            int next = 0, idle = 0;
            Form last = null;
            Exception failure = null;
            using (Timer timer = new Timer())
            {
                timer.Interval = 200;
                timer.Tick += delegate
                {
                    if (Application.OpenForms.Count == 0)
                        return;
                    Form form = Application.OpenForms[Application.OpenForms.Count - 1];
                    if (form != last)
                        shown.Add(form.Text);
                    last = form;
                    try
                    {
                        if (failure == null && next < Answers.Length && Answers[next](form))
                            next++;
                        else if (failure != null)
                            form.Close();
                        else if (next == Answers.Length && ++idle > 25)
                            throw new InvalidOperationException("Unanswered dialog: " + form.Text);
                    }
                    catch (Exception exception)
                    {
                        failure = exception;
                        form.Close();
                    }
                };
                timer.Start();
                Call();
            }
            if (failure != null)
                throw failure;
            Assert.Equal(Answers.Length, next);
            return shown;
        }

        public static bool Ok(Form Form)
        {
            ((Button)Form.AcceptButton).PerformClick();
            return true;
        }

        public static bool Cancel(Form Form)
        {
            ((Button)Form.CancelButton).PerformClick();
            return true;
        }

        public static bool Close(Form Form)
        {
            Form.Close();
            return true;
        }
    }
}
