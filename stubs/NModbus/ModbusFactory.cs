// Stand-in for NModbus's factory and slave (not served by NuGet here): builds the slave networks and
// answers the function codes 01, 02, 03, 04, 05, 06, 15 and 16 from a slave's data store.
using System.Linq;
using System.Net.Sockets;
using NModbus.IO;

namespace NModbus
{
  public class ModbusFactory
  {
    private readonly IModbusLogger logger;

    public ModbusFactory(IModbusLogger logger = null)
    {
      this.logger = logger;
    }

    /// <summary>
    /// The store is kept as given, so a null store makes reads and writes throw in this stub.
    /// NModbus's CreateSlave makes the store optional and builds a default one for null.
    /// </summary>
    public IModbusSlave CreateSlave(byte unitId, ISlaveDataStore dataStore)
    {
      return new ModbusSlave(unitId, dataStore);
    }

    public IModbusSlaveNetwork CreateSlaveNetwork(TcpListener tcpListener)
    {
      return new ModbusTcpSlaveNetwork(tcpListener, logger);
    }

    public IModbusSlaveNetwork CreateRtuSlaveNetwork(IStreamResource streamResource)
    {
      return new ModbusRtuSlaveNetwork(streamResource, logger);
    }
  }

  public class ModbusSlave : IModbusSlave
  {
    public ModbusSlave(byte unitId, ISlaveDataStore dataStore)
    {
      UnitId = unitId;
      DataStore = dataStore;
    }

    public byte UnitId { get; }

    public ISlaveDataStore DataStore { get; }

    public byte[] ApplyRequest(byte[] request)
    {
      byte function = request[0];
      ushort address = Word(request, 1);
      ushort count = Word(request, 3);
      switch (function)
      {
        case 1:
        case 2:
          if (count < 1 || count > 2000)
            return Exception(function, 3);
          bool[] bits = (function == 1 ? DataStore.CoilDiscretes : DataStore.CoilInputs).ReadPoints(address, count);
          // 8 coils a byte, the lowest address in the lowest bit
          byte[] packed = new byte[(count + 7) / 8];
          for (int i = 0; i < count; i++)
            if (bits[i])
              packed[i / 8] |= (byte)(1 << (i % 8));
          return new byte[] { function, (byte)packed.Length }.Concat(packed).ToArray();
        case 3:
        case 4:
          if (count < 1 || count > 125)
            return Exception(function, 3);
          ushort[] words = (function == 3 ? DataStore.HoldingRegisters : DataStore.InputRegisters).ReadPoints(address, count);
          return new byte[] { function, (byte)(count * 2) }
            .Concat(words.SelectMany(w => new byte[] { (byte)(w >> 8), (byte)w })).ToArray();
        case 5:
          // the value field: FF00 on, 0000 off
          if (count != 0xFF00 && count != 0)
            return Exception(function, 3);
          DataStore.CoilDiscretes.WritePoints(address, new bool[] { count == 0xFF00 });
          return request.Take(5).ToArray();
        case 6:
          DataStore.HoldingRegisters.WritePoints(address, new ushort[] { count });
          return request.Take(5).ToArray();
        case 15:
          if (count < 1 || count > 1968 || request[5] != (count + 7) / 8)
            return Exception(function, 3);
          DataStore.CoilDiscretes.WritePoints(address,
            Enumerable.Range(0, count).Select(i => (request[6 + i / 8] & (1 << (i % 8))) != 0).ToArray());
          return request.Take(5).ToArray();
        case 16:
          if (count < 1 || count > 123 || request[5] != count * 2)
            return Exception(function, 3);
          DataStore.HoldingRegisters.WritePoints(address,
            Enumerable.Range(0, count).Select(i => Word(request, 6 + 2 * i)).ToArray());
          return request.Take(5).ToArray();
        // Function 23 (read/write multiple registers) gets exception 1 here. NModbus's slave
        // answers that function.
        default:
          return Exception(function, 1);
      }
    }

    // big-endian word at index; 0 past the end of a short request
    private static ushort Word(byte[] data, int index)
    {
      return data.Length > index + 1 ? (ushort)((data[index] << 8) | data[index + 1]) : (ushort)0;
    }

    private static byte[] Exception(byte function, byte code)
    {
      return new byte[] { (byte)(function | 0x80), code };
    }
  }
}
