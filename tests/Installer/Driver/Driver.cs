using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WindowsFormsApp2;

// Each argument is a command; after each one a line tells what the form shows and which messages it answered:
//   wizard | silent [p] | uninstall [t]   open Install / SilentInstall(p) / Uninstall(t)
//   answer Yes|No|OK                      how later message boxes are answered
//   click NAME | check NAME | text NAME VALUE   on the visible control of that name
//   data                                  the lengths of every Setup.xml and UIData.xml list
static class Driver
{
    static Form form;
    static DialogResult answer = DialogResult.OK;

    [STAThread]
    static void Main(string[] args)
    {
        foreach (string command in args)
        {
            string[] c = command.Split(new[] { ' ' }, 3);
            List<string> messages = Answering(() => Run(c));
            Console.WriteLine(string.Join(" | ", new[] { c[0] == "data" ? Data() : State() }.Concat(messages)));
        }
    }

    static void Run(string[] c)
    {
        switch (c[0])
        {
            case "wizard": form = new Install(); form.Show(); break;
            case "silent": form = new SilentInstall(c.Length > 1); form.Show(); break;
            case "uninstall": form = new Uninstall(c.Length > 1); form.Show(); break;
            case "answer": answer = (DialogResult)Enum.Parse(typeof(DialogResult), c[1]); break;
            case "click": Visible<Button>(c[1]).PerformClick(); break;
            case "check": Visible<CheckBox>(c[1]).Checked = true; break;
            case "text": Visible<TextBox>(c[1]).Text = c[2]; break;
        }
    }

    static T Visible<T>(string name) where T : Control
    {
        return form.Controls.Find(name, true).OfType<T>().First(x => x.Visible);
    }

    // The visible page, or the progress text, and whether Next is enabled.
    static string State()
    {
        if (form == null || form.IsDisposed)
        {
            return form == null ? "" : "closed";
        }
        Control page = form.Controls.OfType<UserControl>().FirstOrDefault(x => x.Visible);
        Control next = form.Controls.Find("NextButton", true).FirstOrDefault();
        return page != null ? page.Name + (next.Enabled ? " next" : "") : form.Controls.Find("label_comment", false)[0].Text;
    }

    static string Data()
    {
        return string.Join(" ", new object[] { new SetupXml(), new UIData() }
            .SelectMany(o => o.GetType().GetProperties().Select(p => p.Name + "=" + ((string[])p.GetValue(o)).Length)));
    }

    // Message boxes are modal: a timer inside their loop answers them.
    static List<string> Answering(Action action)
    {
        List<string> texts = new List<string>();
        using (Timer timer = new Timer { Interval = 100 })
        {
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    box.DialogResult = answer;
                }
            };
            timer.Start();
            action();
        }
        return texts;
    }
}
