// Stand-in for NModbus.Serial (not served by NuGet here): a serial port as the stream that the RTU
// slave network reads and writes.
using System;
using System.IO.Ports;

namespace NModbus.IO
{
  public interface IStreamResource : IDisposable
  {
    /// <summary>Throws TimeoutException where nothing arrives within the port's read timeout.</summary>
    int Read(byte[] buffer, int offset, int count);
    void Write(byte[] buffer, int offset, int count);
  }
}

namespace NModbus.Serial
{
  public class SerialPortAdapter : NModbus.IO.IStreamResource
  {
    private readonly SerialPort serialPort;

    public SerialPortAdapter(SerialPort serialPort)
    {
      this.serialPort = serialPort;
    }

    public int Read(byte[] buffer, int offset, int count)
    {
      return serialPort.Read(buffer, offset, count);
    }

    public void Write(byte[] buffer, int offset, int count)
    {
      serialPort.Write(buffer, offset, count);
    }

    public void Dispose()
    {
      serialPort.Dispose();
    }
  }
}
