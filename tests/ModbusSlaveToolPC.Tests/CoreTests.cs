/*
 * Checks the tool's core without a network: the parser's text for register words, coil bits and
 * whole TCP or serial frames, the sparse point store and its events, the frame logger gated by the
 * main window's flags, and project settings kept through a save and reopen. The assembly attribute
 * makes tests run one at a time, because tests across these files share static state such as
 * GlobalData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ModbusSlaveToolPC;
using NModbus;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ModbusSlaveToolPC.Tests
{
  public class CoreTests
  {
    [Fact]
    public void ParserReadsRegisterWordsLowWordFirst()
    {
      // Words are joined low word first: 0x1234, 0x5678 gives 0x56781234, which is 1450709556.
      string words = ModbusCommandParser.ParseRegisterData(new ushort[] { 0x1234, 0x5678 });
      Assert.Contains("32-bit integer: 1450709556", words);
      // Likewise 0x0000 then 0x3F80 makes 0x3F800000, the single-precision 1.0, and four words
      // ending in 0x3FF0 make the double 1.0.
      Assert.Contains("32-bit float: 1.000000", ModbusCommandParser.ParseRegisterData(new ushort[] { 0x0000, 0x3F80 }));
      Assert.Contains("64-bit double precision float: 1.000000",
        ModbusCommandParser.ParseRegisterData(new ushort[] { 0, 0, 0, 0x3FF0 }));
      // One word yields no 32-bit line, and an empty array yields only "No data".
      Assert.DoesNotContain("32-bit", ModbusCommandParser.ParseRegisterData(new ushort[] { 7 }));
      Assert.Equal("No data", ModbusCommandParser.ParseRegisterData(new ushort[0]));

      // Each coil is one digit in Binary and one byte in Hexadecimal, so true, false, true gives
      // 101 and 01-00-01.
      string coils = ModbusCommandParser.ParseCoilData(new[] { true, false, true });
      Assert.Contains("Binary: 101", coils);
      Assert.Contains("Hexadecimal: 01-00-01", coils);
    }

    [Fact]
    public void ParserAnalysesTcpAndSerialFrames()
    {
      // Header: transaction 0x0001, protocol 0, length 6, unit 1. The PDU is function 3, start
      // 0x0064 = 100 and quantity 0x000A = 10.
      string tcp = ModbusCommandParser.FormatDetailedPacketInfoUppercase(
        new byte[] { 0, 1, 0, 0, 0, 6, 1, 3, 0, 100, 0, 10 }, "RX", "TCP/IP", "Received from Master");
      Assert.Contains("Transaction ID: 0x0001 (1)", tcp);
      Assert.Contains("Unit ID: 1", tcp);
      Assert.Contains("Function Code: 0x03 - Read Holding Registers", tcp);
      Assert.Contains("Start Address: 100", tcp);
      Assert.Contains("Quantity: 10", tcp);

      // A serial frame starts with the slave address 17, then function 16, start and quantity; the
      // last two bytes sit where the CRC goes.
      string serial = ModbusCommandParser.FormatDetailedPacketInfoUppercase(
        new byte[] { 17, 16, 0, 100, 0, 10, 0xAA, 0xBB }, "RX", "Serial", "Received from Master");
      Assert.Contains("Slave Address: 17", serial);
      Assert.Contains("Function Code: 0x10 - Write Multiple Registers", serial);
      Assert.Contains("Start Address: 100", serial);
      Assert.Contains("Quantity: 10", serial);

      // 0x83 is function 3 with the exception bit set, which the function table reports as
      // unknown; exception code 7 has no name either.
      Assert.Equal("Unknown Function Code 0x83", ModbusCommandParser.GetFunctionCodeDescription(0x83));
      Assert.Equal("Illegal Data Value", ModbusCommandParser.GetExceptionDescription(3));
      Assert.Equal("Unknown Exception Code 0x07", ModbusCommandParser.GetExceptionDescription(7));
    }

    [Fact]
    public void SparsePointSourceReadsDefaultsAndReportsEveryOperation()
    {
      SparsePointSource<ushort> source = new SparsePointSource<ushort>();
      List<StorageEventArgs<ushort>> seen = new List<StorageEventArgs<ushort>>();
      source.StorageOperationOccurred += (s, e) => seen.Add(e);

      // An unwritten address reads 0, and this indexer read raises no event, so seen ends up
      // holding only the WritePoints and ReadPoints calls.
      Assert.Equal(0, source[40000]);
      source.WritePoints(9, new ushort[] { 5, 6 });
      Assert.Equal(new ushort[] { 0, 5, 6 }, source.ReadPoints(8, 3));

      Assert.Equal(2, seen.Count);
      Assert.Equal(PointOperation.Write, seen[0].Operation);
      Assert.Equal(9, seen[0].StartingAddress);
      Assert.Equal(new ushort[] { 5, 6 }, seen[0].Points);
      Assert.Equal(PointOperation.Read, seen[1].Operation);
      Assert.Equal(8, seen[1].StartingAddress);
    }

    [Fact]
    public void LoggerPassesFramesOnlyWhileMonitoringAndOnlyTraceOrInformation()
    {
      List<string> lines = new List<string>();
      frmMain main = new frmMain();
      CustomModbusLogger logger = new CustomModbusLogger(lines.Add, "TCP/IP", main);
      byte[] frame = { 0, 1, 0, 0, 0, 6, 1, 3, 0, 0, 0, 1 };

      logger.LogFrameRx(frame);
      Assert.Empty(lines);

      main.enablePacketMonitoring = true;
      logger.LogFrameRx(frame);
      // An empty frame writes nothing even while monitoring, so only the RX line is kept; it ends
      // with the frame as hex digits without separators.
      logger.LogFrameTx(new byte[0]);
      Assert.Single(lines);
      Assert.EndsWith(":RX:000100000006010300000001", lines[0]);

      main.enableDetailedMessages = true;
      logger.LogFrameTx(frame);
      Assert.Contains("TX TCP/IP - Sent to Master", lines[1]);
      Assert.Contains("Unit ID: 1", lines[1]);

      lines.Clear();
      // Of all levels, only Trace and Information are written, in the enum's order.
      foreach (LoggingLevel level in Enum.GetValues(typeof(LoggingLevel)))
        logger.Log(level, level.ToString());
      Assert.Equal(2, lines.Count);
      Assert.EndsWith("] Trace", lines[0]);
      Assert.EndsWith("] Information", lines[1]);
      main.Dispose();
    }

    [Fact]
    public void ProjectKeepsSettingsThroughSaveAndReopen()
    {
      // A fresh temporary file on each run; the finally block deletes it even when an assertion
      // fails.
      string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
      try
      {
        Project project = new Project();
        project.ProjectFilePath = file;
        project.SetListSetting("Window0", "SlaveID", "3");
        project.SetDescription("Window0", 2, "pump");
        project.SetDataType("Window0", 2, 7);
        project.SetCellValue("Window0", 2, "1.5");
        project.SetListSetting("Window1", "SlaveID", "4");
        project.Save();

        Project reopened = new Project();
        // Assigning the path loads the saved file, so the reopened project sees both windows
        // without a separate load call.
        reopened.ProjectFilePath = file;
        Assert.Equal(2, reopened.WindowCount());
        Assert.Equal("3", reopened.GetListSetting("Window0", "SlaveID"));
        Assert.Equal("pump", reopened.GetDescription("Window0", 2));
        Assert.Equal(7, reopened.GetDataType("Window0", 2));
        // Row 5 was never set and reads the default type 1; row 3's unset cell reads as an empty
        // string.
        Assert.Equal(1, reopened.GetDataType("Window0", 5));
        Assert.Equal("1.5", reopened.GetCellValue("Window0", 2));
        Assert.Equal("", reopened.GetCellValue("Window0", 3));

        reopened.ClearWindows();
        reopened.Save();
        // Assigning the path again reloads the saved, cleared file, which now has no windows.
        reopened.ProjectFilePath = file;
        Assert.Equal(0, reopened.WindowCount());
      }
      finally
      {
        File.Delete(file);
      }
    }
  }
}
