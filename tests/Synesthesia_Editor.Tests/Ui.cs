using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Synesthesia_Editor.Tests
{
    /// <summary>
    /// Works the editor as a user does: mouse clicks on keys, a key's own right-click menu, and
    /// answers to the modal dialogs that Mono's Windows Forms opens as ordinary forms.
    /// </summary>
    static class Ui
    {
        public static void Click(Control control, MouseButtons button) =>
            Raise(control, "OnMouseClick", new MouseEventArgs(button, 1, 2, 2, 0));

        public static void Raise(Control control, string method, EventArgs e) =>
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });

        /// <summary>
        /// Right-clicks the key and clicks the item of its menu, answering each modal dialog that
        /// opens with the next of answers. A dialog left open for ten seconds, unanswered or
        /// still open after its answer, is closed and fails the test. Returns the dialogs answered.
        /// </summary>
        public static List<Form> Menu(PianoKeyboard.PianoKey key, string item, params Action<Form>[] answers)
        {
            Click(key, MouseButtons.Right);
            var menu = (ContextMenuStrip)typeof(PianoKeyboard.PianoKey)
                .GetField("contextMenu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(key);
            var answered = new List<Form>();
            var ticks = 0;
            Exception failure = null;
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                    // A few ticks let a file dialog finish reading its folder first.
                    if (dialog == null || ++ticks < 3)
                        return;
                    if (!answered.Contains(dialog) && answered.Count < answers.Length)
                    {
                        answered.Add(dialog);
                        ticks = 0;
                        try
                        {
                            answers[answered.Count - 1](dialog);
                        }
                        catch (Exception ex)
                        {
                            failure = failure ?? ex;
                            dialog.Close();
                        }
                    }
                    else if (ticks > 100)
                    {
                        failure = failure ?? new InvalidOperationException("Dialog left open: " + dialog.Text);
                        dialog.Close();
                    }
                };
                timer.Start();
                menu.Items.Cast<ToolStripItem>().Single(i => i.Text == item).PerformClick();
            }
            menu.Close();
            if (failure != null)
                throw failure;
            Assert.Equal(answers.Length, answered.Count);
            return answered;
        }

        public static Action<Form> Press(string button) => dialog =>
            dialog.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();

        /// <summary>
        /// Types text in the dialog's box (the file name in a file dialog) and presses button.
        /// </summary>
        public static Action<Form> Enter(string text, string button) => dialog =>
        {
            dialog.Controls.Cast<Control>()
                .First(c => c is TextBox || c is ComboBox box && box.DropDownStyle != ComboBoxStyle.DropDownList)
                .Text = text;
            Press(button)(dialog);
        };

        public static string Message(Form messageBox) =>
            (string)messageBox.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(messageBox);
    }
}
