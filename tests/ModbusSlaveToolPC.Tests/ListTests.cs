/*
 * Builds list windows without showing them. Each test sets the function code, range, row data
 * types and a storage, then checks the rows ReloadList lays out, the storage values ListUpdate
 * shows in each type, and the words ApplyListValuesToDataStore writes back from edited row texts.
 */
using System.Linq;
using ModbusSlaveToolPC;
using Xunit;

namespace ModbusSlaveToolPC.Tests
{
  public class ListTests
  {
    private static string[] Column(frmList list, int column)
    {
      return list.lvData.Items.Cast<System.Windows.Forms.ListViewItem>().Select(i => i.SubItems[column].Text).ToArray();
    }

    [Theory]
    [InlineData(1, "00006  =", "Coils")]
    [InlineData(2, "10006  =", "Discrete Inputs")]
    [InlineData(3, "40006  =", "Holding Registers")]
    [InlineData(4, "30006  =", "Input Registers")]
    public void ReloadListNumbersRowsInBase1PerFunction(int fc, string first, string title)
    {
      frmList list = new frmList();
      list.FCCode = fc;
      list.StartAddress = 5;
      list.DataLength = 3;
      list.ReloadList();
      Assert.Equal(3, list.lvData.Items.Count);
      // Start 5 makes row 0 base-1 address 6 with the function's prefix: 00006, 10006, 40006 or
      // 30006. The first column keeps the zero-based 05.
      Assert.Equal(first, list.lvData.Items[0].SubItems[1].Text);
      Assert.Equal("05 (0x05)", list.lvData.Items[0].Text);
      Assert.EndsWith(title, list.Controls.Find("txtSetting", false)[0].Text);
      list.Dispose();
    }

    // rows: 0 Hex, 1-2 32-bit int (high word first), 3-4 float, 5-8 double, 9 16-bit int
    private static frmList TypedList(SlaveStorage storage)
    {
      frmList list = new frmList();
      list.FCCode = 3;
      list.DataStore = storage;
      // Codes 0, 3, 7 and 9 give hex, 32-bit integer, float and double; rows left unset keep the
      // 16-bit integer type.
      list.DataTypeList[0] = 0;
      list.DataTypeList[1] = 3;
      list.DataTypeList[3] = 7;
      list.DataTypeList[5] = 9;
      list.ReloadList();
      return list;
    }

    [Fact]
    public void ListUpdateShowsTheStorageInEachDataType()
    {
      SlaveStorage storage = new SlaveStorage();
      ushort[] words = { 0xABCD, 0x0001, 0x0002, 0x0000, 0x3F80, 0, 0, 0, 0x3FF0, 0xFFFF };
      for (ushort a = 0; a < words.Length; a++)
        storage.HoldingRegisters[a] = words[a];
      frmList list = TypedList(storage);
      list.ListUpdate();
      // 0x0001, 0x0002 read as 0x00010002 = 65538, but the float and double put their high word
      // last, so 0x3F80 and 0x3FF0 both give 1.0; 0xFFFF shows as -1, and follow-on rows show "-".
      Assert.Equal(new[] { "ABCD", "65538", "-", "1.0000", "-", "1.0000", "-", "-", "-", "-1" }, Column(list, 2));

      frmList bits = new frmList();
      bits.FCCode = 2;
      bits.DataStore = storage;
      bits.ReloadList();
      // Row 1 follows CoilInputs[1], so this list starts at address 0.
      storage.CoilInputs[1] = true;
      bits.ListUpdate();
      Assert.Equal(new[] { "0", "1", "0" }, Column(bits, 2).Take(3));
      list.Dispose();
      bits.Dispose();
    }

    [Fact]
    public void ApplyListValuesToDataStoreWritesTheRowTexts()
    {
      SlaveStorage storage = new SlaveStorage();
      frmList list = TypedList(storage);
      string[] texts = { "BEEF", "-65538", "-", "2.5", "-", "-1.25", "-", "-", "-", "-2" };
      for (int i = 0; i < texts.Length; i++)
        list.lvData.Items[i].SubItems[2].Text = texts[i];
      list.ApplyListValuesToDataStore();

      Assert.Equal(0xBEEF, storage.HoldingRegisters[0]);
      // -65538 is 0xFFFEFFFE, so both of its words are 0xFFFE. 2.5 is 0x40200000 and -1.25 is
      // 0xBFF4000000000000, and their high words land in rows 4 and 8.
      Assert.Equal(0xFFFE, storage.HoldingRegisters[1]);
      Assert.Equal(0xFFFE, storage.HoldingRegisters[2]);
      Assert.Equal(0x4020, storage.HoldingRegisters[4]);
      Assert.Equal(0xBFF4, storage.HoldingRegisters[8]);
      Assert.Equal(0xFFFE, storage.HoldingRegisters[9]);
      list.ListUpdate();
      // Floats are read back with four decimals.
      Assert.Equal(new[] { "BEEF", "-65538", "-", "2.5000", "-", "-1.2500", "-", "-", "-", "-2" }, Column(list, 2));
      list.Dispose();
    }
  }
}
