/*
 * Runs the tool as a Modbus slave and talks to it as a master, over loopback TCP and over a pair
 * of serial pseudo-terminals. Each test connects through the toolbar, sends raw requests built by
 * hand and checks the exact reply bytes, including exception replies and requests that get no
 * reply. It also watches the list window and the message log follow the traffic.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using ModbusSlaveToolPC;
using NModbus;
using Xunit;

namespace ModbusSlaveToolPC.Tests
{
  public class ModbusTests
  {
    // a Modbus TCP master on 127.0.0.1
    internal class Master : IDisposable
    {
      private readonly TcpClient client = new TcpClient();
      private ushort transaction;

      public Master(int port)
      {
        client.Connect(IPAddress.Loopback, port);
        client.ReceiveTimeout = 5000;
      }

      // the response PDU
      public byte[] Send(byte unit, params byte[] pdu)
      {
        transaction++;
        // The header holds the transaction ID high byte first, protocol 0, a one-byte length
        // counting the unit and PDU, then the unit. Send(1, 3, 0, 0, 0, 2) sends 00 01 00 00 00 06
        // 01 03 00 00 00 02.
        byte[] adu = new byte[] { (byte)(transaction >> 8), (byte)transaction, 0, 0, 0, (byte)(pdu.Length + 1), unit }
          .Concat(pdu).ToArray();
        NetworkStream stream = client.GetStream();
        stream.Write(adu, 0, adu.Length);
        byte[] header = ReadAll(stream, 7);
        // The reply must echo the transaction and protocol IDs and the unit. header[5] minus the
        // unit byte is the PDU length still to read.
        Assert.Equal(adu.Take(4), header.Take(4));
        Assert.Equal(unit, header[6]);
        return ReadAll(stream, header[5] - 1);
      }

      public void Dispose()
      {
        client.Close();
      }
    }

    /// <summary>
    /// Loops because one read can return fewer bytes than asked. A read that waits past five
    /// seconds, or reaches the end of the stream, throws IOException; this is how a request with no
    /// reply is detected.
    /// </summary>
    private static byte[] ReadAll(Stream stream, int count)
    {
      byte[] buffer = new byte[count];
      for (int read = 0; read < count; )
      {
        Task<int> next = stream.ReadAsync(buffer, read, count - read);
        if (!next.Wait(5000) || next.Result == 0)
          throw new IOException("no answer");
        read += next.Result;
      }
      return buffer;
    }

    internal static frmMain ConnectTcp(out int port)
    {
      // Binding port 0 lets the system pick a free port, which is released again so that the tool
      // can listen on it.
      TcpListener free = new TcpListener(IPAddress.Loopback, 0);
      free.Start();
      port = ((IPEndPoint)free.LocalEndpoint).Port;
      free.Stop();
      frmMain main = Ui.Start();
      Ui.Item<ToolStripComboBox>(main, "cboPort").Text = port.ToString();
      Ui.Click(main, "btnConnect");
      // On failure the message log becomes the assertion text, which shows why the connection
      // failed.
      Assert.True(Ui.Item<ToolStripButton>(main, "btnConnect").Text == "Disconnect", Ui.Messages(main));
      return main;
    }

    // the start window switched to holding registers, its rows written into its storage
    private static frmList HoldingList(frmMain main, params string[] rows)
    {
      // The start window is switched to function 3 and reloaded, so its rows become holding
      // registers 0 onward before the texts are written to storage.
      frmList list = (frmList)main.MdiChildren[0];
      list.FCCode = 3;
      list.ReloadList();
      for (int i = 0; i < rows.Length; i++)
        list.lvData.Items[i].SubItems[2].Text = rows[i];
      list.ApplyListValuesToDataStore();
      return list;
    }

    [Fact]
    public void ServesAMasterOverTcpAndConnectsAgain()
    {
      int port;
      frmMain main = ConnectTcp(out port);
      frmList list = HoldingList(main, "7", "-2");
      using (Master master = new Master(port))
      {
        // Registers 0-1 hold 7 and -2 from the list, so the reply has byte count 4 and the words
        // 0x0007, 0xFFFE.
        Assert.Equal(new byte[] { 3, 4, 0, 7, 0xFF, 0xFE }, master.Send(1, 3, 0, 0, 0, 2));
        Assert.Equal(new byte[] { 16, 0, 1, 0, 2 }, master.Send(1, 16, 0, 1, 0, 2, 4, 0x12, 0x34, 0x56, 0x78));
        Assert.Equal(new byte[] { 3, 6, 0, 7, 0x12, 0x34, 0x56, 0x78 }, master.Send(1, 3, 0, 0, 0, 3));
        Assert.Equal(new byte[] { 6, 0, 9, 0, 5 }, master.Send(1, 6, 0, 9, 0, 5));
        Assert.Equal(new byte[] { 5, 0, 10, 0xFF, 0 }, master.Send(1, 5, 0, 10, 0xFF, 0));
        // Byte 5 (binary 101) sets coils 0 and 2. Reading 11 coils then gives bytes 5 and 4; the 4
        // is coil 10, set by the single-coil write of 0xFF00.
        Assert.Equal(new byte[] { 15, 0, 0, 0, 3 }, master.Send(1, 15, 0, 0, 0, 3, 1, 5));
        Assert.Equal(new byte[] { 1, 2, 5, 4 }, master.Send(1, 1, 0, 0, 0, 11));
        Assert.Equal(new byte[] { 2, 1, 0 }, master.Send(1, 2, 0, 0, 0, 8));
        Assert.Equal(new byte[] { 4, 2, 0, 0 }, master.Send(1, 4, 0, 0, 0, 1));
      }
      // what the master wrote shows up in the list window
      Assert.True(Ui.Until(() => list.lvData.Items[1].SubItems[2].Text == "4660" && list.lvData.Items[9].SubItems[2].Text == "5"));

      Ui.Click(main, "btnConnect");
      // Once the click disconnects, connecting is refused. The next click serves again, and
      // register 1 still holds 0x1234.
      Assert.Throws<SocketException>(() => new Master(port));
      Ui.Click(main, "btnConnect");
      using (Master master = new Master(port))
        Assert.Equal(new byte[] { 3, 2, 0x12, 0x34 }, master.Send(1, 3, 0, 1, 0, 1));
      main.Close();
    }

    [Fact]
    public void AnswersExceptionsAndIgnoresOtherSlaves()
    {
      int port;
      frmMain main = ConnectTcp(out port);
      using (Master master = new Master(port))
      {
        // Function 7 gets 0x87 with exception 1. Each of the next four requests gets exception 3
        // with the function's high bit set: zero quantity, 0x07D1 = 2001 coils, a byte count of 2
        // for two registers, and a coil value other than 0xFF00 or 0x0000.
        Assert.Equal(new byte[] { 0x87, 1 }, master.Send(1, 7));
        Assert.Equal(new byte[] { 0x83, 3 }, master.Send(1, 3, 0, 0, 0, 0));
        Assert.Equal(new byte[] { 0x81, 3 }, master.Send(1, 1, 0, 0, 0x07, 0xD1));
        Assert.Equal(new byte[] { 0x90, 3 }, master.Send(1, 16, 0, 0, 0, 2, 2, 0, 1));
        Assert.Equal(new byte[] { 0x85, 3 }, master.Send(1, 5, 0, 0, 0x12, 0x34));
        // Unit 2 gets no reply, so ReadAll throws.
        Assert.Throws<IOException>(() => master.Send(2, 3, 0, 0, 0, 1));
      }
      main.Close();
    }

    [Fact]
    public void PacketMonitorShowsFramesOnlyWhileOn()
    {
      int port;
      frmMain main = ConnectTcp(out port);
      using (Master master = new Master(port))
      {
        master.Send(1, 4, 0, 0, 0, 1);
        Assert.True(Ui.Until(() => Ui.Messages(main).Contains("Input Registers Read")));
        // Before packet monitoring is turned on, the command is logged but no raw frame is.
        Assert.DoesNotContain(":RX:", Ui.Messages(main));

        Ui.Click(main, "packetMonitorToolStripMenuItem");
        master.Send(1, 4, 0, 0, 0, 1);
        // This is transaction 2. The TX frame carries the reply PDU 04 02 and its data, and the RX
        // frame carries the request.
        Assert.True(Ui.Until(() => Ui.Messages(main).Contains(":TX:000200000005010402")));
        Assert.Contains(":RX:000200000006010400000001", Ui.Messages(main));

        Ui.Click(main, "detailedMessagesToolStripMenuItem");
        master.Send(1, 4, 0, 0, 0, 1);
        Assert.True(Ui.Until(() => Ui.Messages(main).Contains("TX TCP/IP - Sent to Master")));
        Assert.Contains("RX TCP/IP - Received from Master", Ui.Messages(main));
      }
      main.Close();
    }

    [Fact]
    public void MasterCommandsAreLoggedWhileOn()
    {
      int port;
      frmMain main = ConnectTcp(out port);
      using (Master master = new Master(port))
      {
        master.Send(1, 16, 0, 100, 0, 2, 4, 0x12, 0x34, 0x56, 0x78);
        master.Send(1, 15, 0, 50, 0, 3, 1, 5);
        master.Send(1, 3, 0, 100, 0, 10);
        // The read is sent last, so the writes' lines are in the log once its line appears. 4660
        // and 22136 are 0x1234 and 0x5678, and coil byte 5 reads as binary 101.
        Assert.True(Ui.Until(() => Ui.Messages(main).Contains("Operateion Type: Holding Registers Read")));
        string log = Ui.Messages(main);
        Assert.Contains("Operateion Type: Holding Registers Write", log);
        Assert.Contains("Raw data: 4660, 22136", log);
        Assert.Contains("Operateion Type: Coils Write", log);
        Assert.Contains("Binary: 101", log);
        Assert.Contains("Start Address: 50", log);
        Assert.Contains("Read operation, no write data", log);

        Ui.Click(main, "masterCommandsToolStripMenuItem");
        Assert.False(GlobalData.DisplayMessage);
        master.Send(1, 2, 0, 0, 0, 1);
        // The condition never holds, so this just pumps window messages for 300 ms before the log
        // is checked.
        Ui.Until(() => false, 300);
        Assert.DoesNotContain("Discrete Inputs Read", Ui.Messages(main));
      }
      main.Close();
      // The flag is static and shared by every test, so it is reset here.
      GlobalData.DisplayMessage = true;
    }

    [Fact]
    public void ServesAMasterOverSerialRtu()
    {
      // The CRC of 01 03 00 00 00 0A is 0xCDC5, and it is sent low byte first.
      Assert.Equal(0xCDC5, ModbusRtuSlaveNetwork.Crc16(new byte[] { 1, 3, 0, 0, 0, 10 }, 6));
      string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
      Directory.CreateDirectory(dir);
      string slavePort = Path.Combine(dir, "slave"), masterPort = Path.Combine(dir, "master");
      // socat links two pseudo-terminals as files in the temporary folder: the tool opens one as
      // its port, and the test opens the other as the master. socat must be on the path.
      Process socat = Process.Start(new ProcessStartInfo("socat",
        $"pty,raw,echo=0,link={slavePort} pty,raw,echo=0,link={masterPort}") { UseShellExecute = false });
      frmMain main = null;
      try
      {
        Assert.True(Ui.Until(() => File.Exists(slavePort) && File.Exists(masterPort)));
        main = Ui.Start();
        Ui.Item<ToolStripComboBox>(main, "cboConnectionType").SelectedIndex = 1;
        Ui.Item<ToolStripComboBox>(main, "cboPort").Text = slavePort;
        Ui.Item<ToolStripComboBox>(main, "cboBaudRate").Text = "19200";
        Ui.Click(main, "btnConnect");
        Assert.True(Ui.Item<ToolStripButton>(main, "btnConnect").Text == "Disconnect", Ui.Messages(main));
        frmList list = HoldingList(main, "300");

        using (SerialPort master = new SerialPort(masterPort, 19200))
        {
          master.Open();
          // Appends the CRC low byte first, reads the expected answer length, checks the answer's
          // CRC and returns the answer without it.
          Func<byte[], int, byte[]> send = (pdu, answerLength) =>
          {
            ushort crc = ModbusRtuSlaveNetwork.Crc16(pdu, pdu.Length);
            byte[] frame = pdu.Concat(new byte[] { (byte)crc, (byte)(crc >> 8) }).ToArray();
            master.Write(frame, 0, frame.Length);
            byte[] answer = ReadAll(master.BaseStream, answerLength);
            Assert.Equal(ModbusRtuSlaveNetwork.Crc16(answer, answerLength - 2), answer[answerLength - 2] | answer[answerLength - 1] << 8);
            return answer.Take(answerLength - 2).ToArray();
          };
          // a bad CRC and another slave's request get no answer
          master.Write(new byte[] { 1, 3, 0, 0, 0, 1, 0, 0 }, 0, 8);
          master.Write(new byte[] { 9, 3, 0, 0, 0, 1, 0x85, 0x42 }, 0, 8);
          // Register 0 holds 300 = 0x012C.
          Assert.Equal(new byte[] { 1, 3, 2, 0x01, 0x2C }, send(new byte[] { 1, 3, 0, 0, 0, 1 }, 7));
          Assert.Equal(new byte[] { 1, 16, 0, 1, 0, 2 }, send(new byte[] { 1, 16, 0, 1, 0, 2, 4, 0, 7, 0, 8 }, 8));
          // Coil byte 2 sets only coil 1, so reading two coils returns 2.
          Assert.Equal(new byte[] { 1, 15, 0, 0, 0, 2 }, send(new byte[] { 1, 15, 0, 0, 0, 2, 1, 2 }, 8));
          Assert.Equal(new byte[] { 1, 1, 1, 2 }, send(new byte[] { 1, 1, 0, 0, 0, 2 }, 6));
          Assert.Equal(new byte[] { 1, 0x87, 1 }, send(new byte[] { 1, 7 }, 5));
        }
        // Row 2 shows the 8 the master wrote to register 2.
        Assert.True(Ui.Until(() => list.lvData.Items[2].SubItems[2].Text == "8"));
        Ui.Click(main, "btnConnect");
        Assert.Equal("Connect", Ui.Item<ToolStripButton>(main, "btnConnect").Text);
      }
      finally
      {
        main?.Close();
        socat.Kill();
        Directory.Delete(dir, true);
      }
    }
  }
}
