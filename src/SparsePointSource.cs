/*
 * Stores Modbus points in a dictionary keyed by address, holding only addresses that have been
 * written. Any other address reads as the default value, such as false or 0. Block reads and
 * writes go through the indexer and raise one event per call.
 */
using System;
using System.Collections.Generic;
using NModbus;

namespace ModbusSlaveToolPC
{
  public class SparsePointSource<TPoint> : IPointSource<TPoint>
  {
    private readonly Dictionary<ushort, TPoint> _values = new Dictionary<ushort, TPoint>();

    public event EventHandler<StorageEventArgs<TPoint>> StorageOperationOccurred;

    public TPoint this[ushort registerIndex]
    {
      get
      {
        if (_values.TryGetValue(registerIndex, out TPoint value))
          return value;
        else
          return default(TPoint);
      }
      set
      {
        _values[registerIndex] = value;
      }
    }

    public TPoint[] ReadPoints(ushort startAddress, ushort numberOfPoints)
    {
      TPoint[] response = new TPoint[numberOfPoints];
      for (ushort i = 0; i < numberOfPoints; i++)
      {
        // Address arithmetic wraps in ushort, so start 65535 with 2 points reads 65535 then 0.
        response[i] = this[(ushort)(i + startAddress)];
      }

      // The event carries the same array that is returned, so a handler that changes it changes
      // the caller's result.
      StorageOperationOccurred?.Invoke(this, new StorageEventArgs<TPoint>(
          PointOperation.Read, startAddress, response));

      return response;
    }

    public void WritePoints(ushort startAddress, TPoint[] points)
    {
      for (ushort i = 0; i < points.Length; i++)
      {
        this[(ushort)(i + startAddress)] = points[i];
      }

      StorageOperationOccurred?.Invoke(this, new StorageEventArgs<TPoint>(
          PointOperation.Write, startAddress, points));
    }
  }
}
