/*
 * Checks the window the tool opens at start: one input-register list for slave 1 that shows
 * addresses 30001 to 30010.
 */
using System.Linq;
using System.Windows.Forms;
using ModbusSlaveToolPC;
using Xunit;

namespace ModbusSlaveToolPC.Tests
{
  public class MainTests
  {
    [Fact]
    public void StartOpensOneInputRegisterListWindow()
    {
      frmMain main = Ui.Start();
      Assert.True(main.IsMdiContainer);
      frmList list = (frmList)main.MdiChildren.Single();
      Assert.Equal("Slave ID = 1, FC = 04, AI, Input Registers", list.Controls.Find("txtSetting", false)[0].Text);
      Assert.Equal(10, list.lvData.Items.Count);
      Assert.Equal("30001  =", list.lvData.Items[0].SubItems[1].Text);
      Assert.Equal("30010  =", list.lvData.Items[9].SubItems[1].Text);
      main.Close();
    }
  }
}
