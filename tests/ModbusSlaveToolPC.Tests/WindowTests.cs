/*
 * Drives list windows through their menus and modal dialogs as a user would. The tests define
 * slave, function and range, choose row data types, enter values, let values change on the timer,
 * save and open projects, and set colours and fonts. Results are checked through a TCP master, the
 * row texts and GlobalData.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ModbusSlaveToolPC;
using Xunit;

namespace ModbusSlaveToolPC.Tests
{
  public class WindowTests
  {
    // right-click menu of a row
    private static void RowMenu(frmList list, int row, string item)
    {
      foreach (ListViewItem other in list.lvData.Items)
        other.Selected = false;
      list.lvData.Items[row].Selected = true;
      list.lvData.ContextMenuStrip.Items.Find(item, false)[0].PerformClick();
    }

    private static string Value(frmList list, int row)
    {
      return list.lvData.Items[row].SubItems[2].Text;
    }

    private static void Define(frmMain main, byte slaveID, int fc, ushort address, ushort quantity)
    {
      // The dialog handler is armed before the click because the dialog opens modally and the
      // click returns only after it closes.
      Ui.OnDialog<frmSlaveDefinition>(d =>
      {
        d.SlaveID = slaveID;
        d.FCCode = fc;
        d.StartAddress = address;
        d.DataLength = quantity;
      });
      Ui.Click(main, "slaveDefinitionToolStripMenuItem");
    }

    [Fact]
    public void NewWindowAndSlaveDefinitionServeTheirSlave()
    {
      int port;
      frmMain main = ModbusTests.ConnectTcp(out port);
      Ui.Click(main, "newToolStripMenuItem");
      Assert.Equal(2, main.MdiChildren.Length);
      frmList list = (frmList)main.MdiChildren[1];
      // The definition dialog goes to the active child, so the new window has to be active first.
      Assert.True(Ui.Until(() => main.ActiveMdiChild == list));
      Define(main, 2, 3, 100, 5);

      Assert.Equal("Slave ID = 2, FC = 03, AO, Holding Registers", list.Controls.Find("txtSetting", false)[0].Text);
      Assert.Equal(new[] { "40101  =", "40102  =", "40103  =", "40104  =", "40105  =" },
        list.lvData.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
      using (ModbusTests.Master master = new ModbusTests.Master(port))
        master.Send(2, 6, 0, 102, 0, 42);
      Assert.True(Ui.Until(() => Value(list, 2) == "42"));
      main.Close();
    }

    [Fact]
    public void ValueDialogsWriteTheStorageInTheRowsDataType()
    {
      int port;
      frmMain main = ModbusTests.ConnectTcp(out port);
      frmList list = (frmList)main.MdiChildren[0];
      Define(main, 1, 3, 0, 10);
      // Rows 0-1 become a 32-bit integer, rows 2-3 a float and row 4 hex.
      RowMenu(list, 0, "bitIntToolStripMenuItem1");
      RowMenu(list, 2, "floatToolStripMenuItem");
      RowMenu(list, 4, "hexToolStripMenuItem");
      // a format on empty space, or one that runs past the last row, changes nothing
      list.lvData.SelectedItems.Clear();
      list.lvData.ContextMenuStrip.Items.Find("hexToolStripMenuItem", false)[0].PerformClick();
      RowMenu(list, 9, "floatToolStripMenuItem");
      RowMenu(list, 7, "bitDoubleToolStripMenuItem");
      Assert.Equal(1, list.DataTypeList[9]);
      Assert.Equal(1, list.DataTypeList[7]);
      string[] entries = { "-65538", "2.5", "BEEF" };
      for (int i = 0; i < entries.Length; i++)
      {
        string entry = entries[i];
        Ui.OnDialog<frmRegisterValue>(d => d.RegisterValue = entry);
        // The entries go to rows 0, 2 and 4: -65538 as 0xFFFE, 0xFFFE; 2.5 as 0x0000, 0x4020; and
        // BEEF as 0xBEEF, as the master's read below shows.
        RowMenu(list, 2 * i, "setValueToolStripMenuItem");
      }
      // The same window is switched to coils 0-9; turning on coil 3 makes the coil byte read back
      // as 8.
      Define(main, 1, 1, 0, 10);
      Ui.OnDialog<frmWriteCoil>(d => d.CoilValue = true);
      RowMenu(list, 3, "setValueToolStripMenuItem");

      using (ModbusTests.Master master = new ModbusTests.Master(port))
      {
        Assert.Equal(new byte[] { 3, 10, 0xFF, 0xFE, 0xFF, 0xFE, 0, 0, 0x40, 0x20, 0xBE, 0xEF },
          master.Send(1, 3, 0, 0, 0, 5));
        Assert.Equal(new byte[] { 1, 1, 8 }, master.Send(1, 1, 0, 0, 0, 4));
      }
      main.Close();
    }

    [Fact]
    public void AutoIncreaseAndAutoChangeRunOnTheTimer()
    {
      frmMain main = Ui.Start();
      frmList list = (frmList)main.MdiChildren[0];
      try
      {
        Define(main, 1, 3, 2000, 10);
        Ui.OnDialog<frmRegisterValue>(d => { d.RegisterValue = "-2"; d.AutoIncrease = true; });
        RowMenu(list, 1, "setValueToolStripMenuItem");
        // Row 1 of a list starting at 2000 is address 2001, and auto increase is flagged in
        // Data_AO at that index.
        Assert.True(GlobalData.Data_AO[2001]);
        // 0xFFFE counts on and wraps past 65535 to 0
        Assert.True(Ui.Until(() => Value(list, 1) == "1"));

        Define(main, 1, 1, 2000, 10);
        Ui.OnDialog<frmWriteCoil>(d => d.AutoChange = true);
        // Auto change toggles the coil on the timer, so it is seen at 1 and then at 0.
        RowMenu(list, 5, "setValueToolStripMenuItem");
        Assert.True(Ui.Until(() => Value(list, 5) == "1"));
        Assert.True(Ui.Until(() => Value(list, 5) == "0"));
      }
      finally
      {
        // Data_AO and Data_DO are static, so clearing them keeps these flags out of later tests.
        Array.Clear(GlobalData.Data_AO, 0, GlobalData.Data_AO.Length);
        Array.Clear(GlobalData.Data_DO, 0, GlobalData.Data_DO.Length);
        main.Close();
      }
    }

    [Fact]
    public void SaveAndOpenProjectBringBackWindowsAndValues()
    {
      string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
      frmMain main = Ui.Start();
      frmList list = (frmList)main.MdiChildren[0];
      Define(main, 3, 3, 20, 6);
      RowMenu(list, 0, "floatToolStripMenuItem");
      Ui.OnDialog<frmRegisterValue>(d => d.RegisterValue = "1.5");
      RowMenu(list, 0, "setValueToolStripMenuItem");
      Ui.OnDialog<frmRegisterValue>(d => d.RegisterValue = "-7");
      RowMenu(list, 5, "setValueToolStripMenuItem");
      Ui.OnDialog<frmDescription>(d => d.Description = "pressure");
      RowMenu(list, 0, "descriptionToolStripMenuItem");
      Ui.Click(main, "newToolStripMenuItem");
      // Waits until the refresh timer shows the float, then saves a project holding two windows.
      Assert.True(Ui.Until(() => Value(list, 0) == "1.5000"));
      main.SaveProject(file);
      main.Close();

      frmMain opened = Ui.Start();
      opened.OpenProject(file);
      File.Delete(file);
      Assert.Equal(2, opened.MdiChildren.Length);
      // The window is found by slave ID because the order of reopened windows isn't checked.
      frmList first = opened.MdiChildren.OfType<frmList>().Single(l => l.SlaveID == 3);
      Assert.Equal(20, first.StartAddress);
      Assert.Equal(6, first.DataLength);
      Assert.Equal("40021  =", first.lvData.Items[0].SubItems[1].Text);
      Assert.Equal("pressure", first.lvData.Items[0].SubItems[3].Text);
      Assert.Equal(7, first.DataTypeList[0]);
      // the storage has the saved values: the timer shows them again after clearing the rows
      first.lvData.Items[0].SubItems[2].Text = first.lvData.Items[5].SubItems[2].Text = "";
      Assert.True(Ui.Until(() => Value(first, 0) == "1.5000" && Value(first, 5) == "-7"));

      File.WriteAllText(file, "not a project");
      // Opening a file that isn't a project throws and leaves the two open windows in place.
      Assert.ThrowsAny<Exception>(() => opened.OpenProject(file));
      Assert.Equal(2, opened.MdiChildren.Length);
      File.Delete(file);
      opened.Close();
    }

    [Fact]
    public void LookReachesEveryListWindow()
    {
      frmMain main = Ui.Start();
      Ui.Click(main, "newToolStripMenuItem");
      // Each colour or font dialog is accepted unchanged. A window opened afterwards is checked
      // too, so every list has the same look.
      Ui.OnDialog<Form>(d => { });
      Ui.Click(main, "backColorToolStripMenuItem");
      Ui.OnDialog<Form>(d => { });
      Ui.Click(main, "fontToolStripMenuItem");
      Ui.Click(main, "newToolStripMenuItem");
      Assert.Equal(3, main.MdiChildren.Length);
      foreach (frmList list in main.MdiChildren)
      {
        Assert.Equal(Color.Black, list.lvData.BackColor);
        Assert.NotEqual("Arial", list.lvData.Font.Name);
      }
      main.Close();
    }

    [Fact]
    public void CommandParserTestWritesToTheConsole()
    {
      frmMain main = Ui.Start();
      TextWriter console = Console.Out;
      StringWriter output = new StringWriter();
      // Console output is captured for the assertions and restored in finally, even if the click
      // throws.
      Console.SetOut(output);
      try
      {
        Ui.Click(main, "commandParserTestToolStripMenuItem");
      }
      finally
      {
        Console.SetOut(console);
        main.Close();
      }
      Assert.Contains("=== Modbus Command Parser Test ===", output.ToString());
      Assert.Contains("Operateion Type: Coils Write", output.ToString());
    }
  }
}
