// Stand-in for NModbus's slave networks (not served by NuGet here): Modbus TCP (MBAP header) and
// Modbus RTU (slave address, PDU, CRC-16) over the program's listener or serial port.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using NModbus.IO;

namespace NModbus
{
  public abstract class ModbusSlaveNetwork : IModbusSlaveNetwork
  {
    protected readonly IModbusLogger Logger;
    private readonly Dictionary<byte, IModbusSlave> slaves = new Dictionary<byte, IModbusSlave>();

    protected ModbusSlaveNetwork(IModbusLogger logger)
    {
      Logger = logger;
    }

    public void AddSlave(IModbusSlave slave)
    {
      lock (slaves)
        slaves[slave.UnitId] = slave;
    }

    public abstract Task ListenAsync(CancellationToken cancellationToken = default(CancellationToken));

    public abstract void Dispose();

    /// <summary>The response PDU, or null where no slave has that unit id.</summary>
    protected byte[] Answer(byte unitId, byte[] request)
    {
      IModbusSlave slave;
      lock (slaves)
        slaves.TryGetValue(unitId, out slave);
      if (slave == null)
      {
        Log(LoggingLevel.Debug, $"No slave with unit id {unitId}, request dropped");
        return null;
      }
      lock (slave)
        return slave.ApplyRequest(request);
    }

    protected void Log(LoggingLevel level, string message)
    {
      if (Logger != null && Logger.ShouldLog(level))
        Logger.Log(level, message);
    }
  }

  public class ModbusTcpSlaveNetwork : ModbusSlaveNetwork
  {
    private readonly TcpListener listener;
    private readonly List<TcpClient> masters = new List<TcpClient>();

    public ModbusTcpSlaveNetwork(TcpListener listener, IModbusLogger logger) : base(logger)
    {
      this.listener = listener;
    }

    public override async Task ListenAsync(CancellationToken cancellationToken = default(CancellationToken))
    {
      listener.Start();
      using (cancellationToken.Register(listener.Stop))
      {
        while (!cancellationToken.IsCancellationRequested)
        {
          TcpClient master;
          try
          {
            master = await listener.AcceptTcpClientAsync().ConfigureAwait(false);
          }
          catch (Exception) when (cancellationToken.IsCancellationRequested)
          {
            return;
          }
          lock (masters)
            masters.Add(master);
          // each master is served on its own
          _ = Task.Run(() => Serve(master));
        }
      }
    }

    private void Serve(TcpClient master)
    {
      string endPoint = master.Client.RemoteEndPoint.ToString();
      Log(LoggingLevel.Information, $"Master connected: {endPoint}");
      try
      {
        NetworkStream stream = master.GetStream();
        byte[] header = new byte[7];
        while (ReadAll(stream, header))
        {
          // the length field counts the unit id and the PDU
          byte[] request = new byte[((header[4] << 8) | header[5]) - 1];
          if (!ReadAll(stream, request))
            break;
          Logger?.LogFrameRx(header.Concat(request).ToArray());
          byte[] response = Answer(header[6], request);
          if (response == null)
            continue;
          byte[] frame = header.Take(4)
            .Concat(new byte[] { (byte)((response.Length + 1) >> 8), (byte)(response.Length + 1), header[6] })
            .Concat(response).ToArray();
          Logger?.LogFrameTx(frame);
          stream.Write(frame, 0, frame.Length);
        }
      }
      catch (Exception ex)
      {
        Log(LoggingLevel.Warning, $"Master {endPoint}: {ex.Message}");
      }
      finally
      {
        lock (masters)
          masters.Remove(master);
        master.Close();
      }
      Log(LoggingLevel.Information, $"Master disconnected: {endPoint}");
    }

    // false where the master closed the connection first
    private static bool ReadAll(Stream stream, byte[] buffer)
    {
      for (int read = 0, n; read < buffer.Length; read += n)
        if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0)
          return false;
      return true;
    }

    public override void Dispose()
    {
      listener.Stop();
      lock (masters)
        masters.ForEach(m => m.Close());
    }
  }

  public class ModbusRtuSlaveNetwork : ModbusSlaveNetwork
  {
    private readonly IStreamResource port;

    public ModbusRtuSlaveNetwork(IStreamResource port, IModbusLogger logger) : base(logger)
    {
      this.port = port;
    }

    public override Task ListenAsync(CancellationToken cancellationToken = default(CancellationToken))
    {
      return Task.Run(() =>
      {
        List<byte> frame = new List<byte>();
        byte[] one = new byte[1];
        while (!cancellationToken.IsCancellationRequested)
        {
          try
          {
            if (port.Read(one, 0, 1) == 0)
              continue;
          }
          catch (TimeoutException)
          {
            // a silent gap ends the frame: one whose length the function code doesn't give is
            // taken as it is, a part of any other is dropped
            if (frame.Count >= 4 && FrameLength(frame) == 0)
              Serve(frame.ToArray());
            frame.Clear();
            continue;
          }
          catch (Exception) when (cancellationToken.IsCancellationRequested)
          {
            return;
          }
          frame.Add(one[0]);
          int length = FrameLength(frame);
          if (length > 0 && frame.Count == length)
          {
            Serve(frame.ToArray());
            frame.Clear();
          }
        }
      });
    }

    // the request's whole length from its function code and byte count; -1 not known yet, 0 unknown code
    private static int FrameLength(List<byte> frame)
    {
      if (frame.Count < 2)
        return -1;
      switch (frame[1])
      {
        case 1: case 2: case 3: case 4: case 5: case 6:
          return 8;
        case 15: case 16:
          return frame.Count < 7 ? -1 : 9 + frame[6];
        // Function 23 also lands here, so in this stub it is framed only by a read timeout.
        // NModbus's RTU transport uses that function's byte count instead.
        default:
          return 0;
      }
    }

    private void Serve(byte[] frame)
    {
      Logger?.LogFrameRx(frame);
      int crc = Crc16(frame, frame.Length - 2);
      if (frame[frame.Length - 2] != (byte)crc || frame[frame.Length - 1] != (byte)(crc >> 8))
      {
        Log(LoggingLevel.Warning, "Bad CRC, frame dropped: " + BitConverter.ToString(frame));
        return;
      }
      byte[] response = Answer(frame[0], frame.Skip(1).Take(frame.Length - 3).ToArray());
      if (response == null)
        return;
      byte[] answer = new byte[] { frame[0] }.Concat(response).ToArray();
      crc = Crc16(answer, answer.Length);
      answer = answer.Concat(new byte[] { (byte)crc, (byte)(crc >> 8) }).ToArray();
      Logger?.LogFrameTx(answer);
      port.Write(answer, 0, answer.Length);
    }

    /// <summary>Modbus CRC-16 (polynomial 0xA001, start 0xFFFF); sent low byte first.</summary>
    public static ushort Crc16(byte[] data, int count)
    {
      ushort crc = 0xFFFF;
      for (int i = 0; i < count; i++)
      {
        crc ^= data[i];
        for (int bit = 0; bit < 8; bit++)
          crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
      }
      return crc;
    }

    public override void Dispose()
    {
      port.Dispose();
    }
  }
}
