// Stand-in for the NModbus library (not served by NuGet here): the interfaces that this program
// implements and calls, under NModbus's names.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace NModbus
{
  public enum LoggingLevel
  {
    Trace,
    Debug,
    Information,
    Warning,
    Error,
    Critical
  }

  /// <summary>
  /// The network hands every message and every whole frame (ADU) it receives or sends to the logger.
  /// </summary>
  public interface IModbusLogger
  {
    void Log(LoggingLevel level, string message);
    bool ShouldLog(LoggingLevel level);
    void LogFrameRx(byte[] frame);
    void LogFrameTx(byte[] frame);
  }

  public interface IPointSource<TPoint>
  {
    TPoint[] ReadPoints(ushort startAddress, ushort numberOfPoints);
    void WritePoints(ushort startAddress, TPoint[] points);
  }

  public interface ISlaveDataStore
  {
    IPointSource<bool> CoilDiscretes { get; }
    IPointSource<bool> CoilInputs { get; }
    IPointSource<ushort> HoldingRegisters { get; }
    IPointSource<ushort> InputRegisters { get; }
  }

  public interface IModbusSlave
  {
    byte UnitId { get; }
    /// <summary>The response PDU to a request PDU (function code first).</summary>
    byte[] ApplyRequest(byte[] request);
  }

  public interface IModbusSlaveNetwork : IDisposable
  {
    /// <summary>Adds a slave; one with the same unit id is replaced.</summary>
    void AddSlave(IModbusSlave slave);
    Task ListenAsync(CancellationToken cancellationToken = default(CancellationToken));
  }
}
