using System;
using NModbus;

namespace ModbusSlaveToolPC
{
  /// <summary>
  /// One slave's four Modbus tables. The list windows index them directly; the master reaches them
  /// through ISlaveDataStore.
  /// </summary>
  public class SlaveStorage : ISlaveDataStore
  {
    public SparsePointSource<bool> CoilDiscretes { get; } = new SparsePointSource<bool>();
    public SparsePointSource<bool> CoilInputs { get; } = new SparsePointSource<bool>();
    public SparsePointSource<ushort> HoldingRegisters { get; } = new SparsePointSource<ushort>();
    public SparsePointSource<ushort> InputRegisters { get; } = new SparsePointSource<ushort>();

    IPointSource<bool> ISlaveDataStore.CoilDiscretes { get { return CoilDiscretes; } }
    IPointSource<bool> ISlaveDataStore.CoilInputs { get { return CoilInputs; } }
    IPointSource<ushort> ISlaveDataStore.HoldingRegisters { get { return HoldingRegisters; } }
    IPointSource<ushort> ISlaveDataStore.InputRegisters { get { return InputRegisters; } }
  }

  /// <summary>
  /// A read or write that a master made on one table.
  /// </summary>
  public class StorageEventArgs<TPoint> : EventArgs
  {
    public StorageEventArgs(PointOperation operation, ushort startingAddress, TPoint[] points)
    {
      Operation = operation;
      StartingAddress = startingAddress;
      Points = points;
    }

    public PointOperation Operation { get; }
    public ushort StartingAddress { get; }
    public TPoint[] Points { get; }
  }
}
