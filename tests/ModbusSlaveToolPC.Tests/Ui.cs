using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ModbusSlaveToolPC;

namespace ModbusSlaveToolPC.Tests
{
  /// <summary>
  /// Drives the windows as a user would: named controls and menu items, and modal dialogs answered
  /// from a timer.
  /// </summary>
  static class Ui
  {
    public static frmMain Start()
    {
      GlobalData.DisplayMessage = true;
      frmMain main = new frmMain();
      main.Show();
      Until(() => main.MdiChildren.Length == 1);
      return main;
    }

    // pumps the window messages until the condition holds
    public static bool Until(Func<bool> condition, int milliseconds = 5000)
    {
      Stopwatch watch = Stopwatch.StartNew();
      while (!condition())
      {
        if (watch.ElapsedMilliseconds > milliseconds)
          return false;
        Application.DoEvents();
        Thread.Sleep(10);
      }
      return true;
    }

    public static T Item<T>(Form form, string name) where T : ToolStripItem
    {
      return form.Controls.OfType<ToolStrip>().SelectMany(s => Find(s.Items, name)).OfType<T>().Single();
    }

    // Mono's Items.Find does not look into the drop-downs
    private static ToolStripItem[] Find(ToolStripItemCollection items, string name)
    {
      return items.Find(name, false).Concat(items.OfType<ToolStripDropDownItem>().SelectMany(i => Find(i.DropDownItems, name))).ToArray();
    }

    public static void Click(Form form, string name)
    {
      Item<ToolStripItem>(form, name).PerformClick();
    }

    public static string Messages(Form main)
    {
      return main.Controls.Find("txtMessage", true)[0].Text;
    }

    private static Button[] Buttons(Control control)
    {
      return control.Controls.OfType<Button>().Concat(control.Controls.Cast<Control>().SelectMany(Buttons)).ToArray();
    }

    // the next dialog of type T that opens is filled in and accepted
    public static void OnDialog<T>(Action<T> fill) where T : Form
    {
      System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
      timer.Tick += (s, e) =>
      {
        T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && f.Modal);
        if (dialog == null)
          return;
        timer.Dispose();
        fill(dialog);
        // Mono's common dialogs have no AcceptButton, only a button "OK"
        (dialog.AcceptButton ?? Buttons(dialog).First(b => b.Text == "OK")).PerformClick();
      };
      timer.Start();
    }
  }
}
