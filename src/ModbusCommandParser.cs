/*
 * Turns Modbus frames and decoded data into readable text for logging and display. Raw frames take
 * one of two routes: a one-line hex form, or a detailed form built from a hex dump, an ASCII
 * rendering and a header analysis. The layout of that analysis depends on whether the connection
 * string says TCP/IP or Serial. Register and coil arrays are rendered several ways at once, and
 * FormatCommandInfo wraps any of these texts in a timestamped banner. No state is kept, and each
 * call stamps the current local time itself.
 */
using System;
using System.Linq;
using System.Text;

namespace ModbusSlaveToolPC
{
  /// <summary>
  /// Modbus主站命令解析工具类
  /// 用于解析和显示主站发送的Modbus命令
  /// </summary>
  public static class ModbusCommandParser
  {
    /// <summary>
    /// 获取Modbus功能码描述
    /// </summary>
    public static string GetFunctionCodeDescription(byte functionCode)
    {
      // Covers the read codes 1 to 4 and the write codes 5, 6, 15 and 16. Any other byte, such as
      // 0xFF, yields a text with the code in two-digit hex.
      switch (functionCode)
      {
        case 1:
          return "Read Coils";
        case 2:
          return "Read Discrete Inputs";
        case 3:
          return "Read Holding Registers";
        case 4:
          return "Read Input Registers";
        case 5:
          return "Write Single Coil";
        case 6:
          return "Write Single Register";
        case 15:
          return "Write Multiple Coils";
        case 16:
          return "Write Multiple Registers";
        default:
          return $"Unknown Function Code 0x{functionCode:X2}";
      }
    }

    /// <summary>
    /// 解析寄存器数据为多种格式
    /// </summary>
    public static string ParseRegisterData(ushort[] data)
    {
      if (data == null || data.Length == 0)
        return "No data";

      StringBuilder result = new StringBuilder();
      
      // 原始数据
      result.AppendLine($"Raw data: {string.Join(", ", data)}");
      
      // 转换为字节数组显示
      // Each register shows high byte first, as Modbus sends it.
      byte[] bytes = data.SelectMany(v => new[] { (byte)(v >> 8), (byte)v }).ToArray();
      // For {0x1234, 0x5678} this prints 12-34-56-78.
      result.AppendLine($"Hexadecimal: {BitConverter.ToString(bytes)}");
      
      // 解析32位整数（如果有足够的数据）
      if (data.Length >= 2)
      {
        // Takes the second register as the high word and the first as the low word, so {0x1234,
        // 0x5678} gives 0x56781234, which is 1450709556. Only the first two registers are used
        // even when more are given.
        uint value32 = (uint)(data[1] << 16 | data[0]);
        result.AppendLine($"32-bit integer: {value32}");
        
        // 解析为有符号32位整数
        int signed32 = (int)value32;
        // The cast keeps the same 32 bits, so a high word of 0x8000 or above gives a negative
        // number here.
        result.AppendLine($"32-bit signed integer: {signed32}");
        
        // 解析为32位浮点数
        if (data.Length >= 2)
        {
          // GetBytes and ToSingle together reinterpret the same 32-bit pattern as an IEEE 754
          // float rather than converting the integer value.
          byte[] floatBytes = BitConverter.GetBytes(value32);
          float floatValue = BitConverter.ToSingle(floatBytes, 0);
          result.AppendLine($"32-bit float: {floatValue:F6}");
        }
      }
      
      // 解析64位双精度浮点数（如果有足够的数据）
      if (data.Length >= 4)
      {
        // Builds the 64-bit pattern with the fourth register highest and the first lowest, then
        // reinterprets those bits as a double the same way as the float. Registers beyond the
        // fourth are ignored.
        ulong value64 = (ulong)data[3] << 48 | (ulong)data[2] << 32 | (ulong)data[1] << 16 | data[0];
        byte[] doubleBytes = BitConverter.GetBytes(value64);
        double doubleValue = BitConverter.ToDouble(doubleBytes, 0);
        result.AppendLine($"64-bit double precision float: {doubleValue:F6}");
      }
      
      return result.ToString();
    }

    /// <summary>
    /// 解析线圈数据为多种格式
    /// </summary>
    public static string ParseCoilData(bool[] data)
    {
      if (data == null || data.Length == 0)
        return "No data";

      StringBuilder result = new StringBuilder();
      
      // 原始数据
      result.AppendLine($"Boolean values: {string.Join(", ", data)}");
      
      // 转换为字节数组显示
      byte[] bytes = data.Select(p => p ? (byte)1 : (byte)0).ToArray();
      // Each coil becomes one byte of 0 or 1, not packed bits, so {true, false, true} shows as
      // 01-00-01 and the binary line as 101.
      result.AppendLine($"Hexadecimal: {BitConverter.ToString(bytes)}");
      
      // 解析为位数组
      string binaryString = string.Join("", data.Select(p => p ? "1" : "0"));
      result.AppendLine($"Binary: {binaryString}");
      
      return result.ToString();
    }

    /// <summary>
    /// 格式化命令信息为易读的文本
    /// </summary>
    public static string FormatCommandInfo(string operationType, ushort startAddress, 
      int dataLength, string dataInfo)
    {
      StringBuilder result = new StringBuilder();
      
      // A single '=' padded to 50 characters gives a rule of 50 equals signs. dataLength is
      // printed as given and is not compared with dataInfo.
      result.AppendLine("=".PadRight(50, '='));
      result.AppendLine($"Receive Master Command - {DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}");
      result.AppendLine($"Operateion Type: {operationType}");
      result.AppendLine($"Start Address: {startAddress}");
      result.AppendLine($"Data Length: {dataLength}");
      result.AppendLine("Data:");
      result.AppendLine(dataInfo);
      result.AppendLine("=".PadRight(50, '='));
      
      return result.ToString();
    }

    /// <summary>
    /// 获取Modbus异常功能码描述
    /// </summary>
    public static string GetExceptionDescription(byte exceptionCode)
    {
      // Codes 0x07 and 0x09 are not listed and fall to the default text, as does any other value.
      switch (exceptionCode)
      {
        case 0x01:
          return "Illegal Function";
        case 0x02:
          return "Illegal Data Address";
        case 0x03:
          return "Illegal Data Value";
        case 0x04:
          return "Slave Device Failure";
        case 0x05:
          return "Acknowledge";
        case 0x06:
          return "Slave Device Busy";
        case 0x08:
          return "Memory Parity Error";
        case 0x0A:
          return "Gateway Path Unavailable";
        case 0x0B:
          return "Gateway Target Device Failed to Respond";
        default:
          return $"Unknown Exception Code 0x{exceptionCode:X2}";
      }
    }

    /// <summary>
    /// 解析并显示原始数据包内容
    /// </summary>
    /// <param name="packetData">原始数据包字节数组</param>
    /// <param name="direction">数据包方向 (接收/发送)</param>
    /// <param name="connectionType">连接类型 (TCP/Serial)</param>
    /// <returns>格式化的数据包信息</returns>
    public static string ParseRawPacketData(byte[] packetData, string direction, string connectionType)
    {
      if (packetData == null || packetData.Length == 0)
        return "No packet data";

      StringBuilder result = new StringBuilder();
      
      result.AppendLine("=".PadRight(60, '='));
      result.AppendLine($"{direction} PACKET - {DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}");
      result.AppendLine($"Connection Type: {connectionType}");
      result.AppendLine($"Packet Length: {packetData.Length} bytes");
      result.AppendLine();
      
      // 显示原始十六进制数据
      result.AppendLine("RAW HEX DUMP:");
      result.AppendLine(FormatHexDump(packetData));
      result.AppendLine();
      
      // Header analysis needs at least 7 bytes here, the size of the TCP header. That threshold
      // applies to serial frames too, so a serial frame of 4 to 6 bytes gets no analysis from this
      // method.
      if (packetData.Length >= 7)
      {
        // 解析Modbus消息
        result.AppendLine("MODBUS MESSAGE ANALYSIS:");
        result.AppendLine(ParseModbusMessage(packetData, connectionType));
      }
      
      // 显示ASCII表示
      result.AppendLine("ASCII REPRESENTATION:");
      result.AppendLine(FormatAsciiRepresentation(packetData));
      result.AppendLine();
      result.AppendLine("=".PadRight(60, '='));
      
      return result.ToString();
    }

    /// <summary>
    /// 格式化十六进制dump
    /// </summary>
    private static string FormatHexDump(byte[] data)
    {
      StringBuilder sb = new StringBuilder();
      int bytesPerLine = 16;
      
      // Each line holds 16 bytes after a four-digit hex offset. A short last line is padded with
      // three spaces per missing byte so its ASCII column lines up. For 20 bytes the lines start
      // at 0000 and 0010, and the second shows 4 bytes.
      for (int i = 0; i < data.Length; i += bytesPerLine)
      {
        // 显示偏移地址
        sb.Append($"{i:X4}: ");
        
        // 显示十六进制字节
        for (int j = 0; j < bytesPerLine; j++)
        {
          if (i + j < data.Length)
            sb.Append($"{data[i + j]:X2} ");
          else
            sb.Append("   ");
        }
        
        sb.Append(" ");
        
        // 显示ASCII字符
        for (int j = 0; j < bytesPerLine && i + j < data.Length; j++)
        {
          byte b = data[i + j];
          // Bytes outside printable ASCII 32 to 126 show as a dot.
          sb.Append(b >= 32 && b <= 126 ? (char)b : '.');
        }
        
        sb.AppendLine();
      }
      
      return sb.ToString();
    }

    /// <summary>
    /// 解析Modbus消息内容
    /// </summary>
    private static string ParseModbusMessage(byte[] data, string connectionType)
    {
      StringBuilder sb = new StringBuilder();
      
      // The connection string must match exactly. Any other value, including a different case,
      // gives an empty result.
      if (connectionType == "TCP/IP")
      {
        // Modbus TCP: 7字节MBAP头部 + PDU
        if (data.Length >= 7)
        {
          // MBAP header fields are big-endian, so bytes 00 01 give transaction 0x0001. The
          // protocol identifier, length and unit id follow, and the function code sits at byte 7.
          ushort transactionId = (ushort)((data[0] << 8) | data[1]);
          ushort protocolId = (ushort)((data[2] << 8) | data[3]);
          ushort length = (ushort)((data[4] << 8) | data[5]);
          byte unitId = data[6];
          
          sb.AppendLine($"Transaction ID: 0x{transactionId:X4} ({transactionId})");
          sb.AppendLine($"Protocol ID: 0x{protocolId:X4} ({protocolId})");
          sb.AppendLine($"Length: {length} bytes");
          sb.AppendLine($"Unit ID: {unitId}");
          
          if (data.Length >= 8)
          {
            byte functionCode = data[7];
            sb.AppendLine($"Function Code: 0x{functionCode:X2} - {GetFunctionCodeDescription(functionCode)}");
            
            // 尝试解析功能数据
            if (data.Length >= 10)
            {
              ushort address = (ushort)((data[8] << 8) | data[9]);
              sb.AppendLine($"Start Address: {address}");
              
              // Address and quantity are read only when their bytes exist, and 12 bytes are needed
              // before the quantity is shown.
              if (data.Length >= 12)
              {
                ushort quantity = (ushort)((data[10] << 8) | data[11]);
                sb.AppendLine($"Quantity: {quantity}");
              }
            }
          }
        }
      }
      else if (connectionType == "Serial")
      {
        // Modbus RTU: 1字节从站地址 + PDU + 2字节CRC
        if (data.Length >= 4)
        {
          // The RTU frame starts with the slave address and function code. The final two bytes are
          // the CRC, which this method does not read.
          byte slaveAddress = data[0];
          byte functionCode = data[1];
          
          sb.AppendLine($"Slave Address: {slaveAddress}");
          sb.AppendLine($"Function Code: 0x{functionCode:X2} - {GetFunctionCodeDescription(functionCode)}");
          
          if (data.Length >= 6)
          {
            ushort startAddress = (ushort)((data[2] << 8) | data[3]);
            sb.AppendLine($"Start Address: {startAddress}");
            
            // Eight bytes means address, quantity and the two CRC bytes are all present, so the
            // quantity is shown only then.
            if (data.Length >= 8)
            {
              ushort quantity = (ushort)((data[4] << 8) | data[5]);
              sb.AppendLine($"Quantity: {quantity}");
            }
          }
        }
      }
      
      return sb.ToString();
    }

    /// <summary>
    /// 格式化ASCII表示
    /// </summary>
    private static string FormatAsciiRepresentation(byte[] data)
    {
      StringBuilder sb = new StringBuilder();
      
      for (int i = 0; i < data.Length; i++)
      {
        byte b = data[i];
        if (b >= 32 && b <= 126) // 可打印ASCII字符
        {
          sb.Append((char)b);
        }
        else
        {
          sb.Append('.');
        }
      }
      
      return sb.ToString();
    }

    /// <summary>
    /// 获取详细的数据包信息显示
    /// </summary>
    public static string FormatDetailedPacketInfo(byte[] packetData, string direction, 
      string connectionType, string additionalInfo = "")
    {
      StringBuilder result = new StringBuilder();
      
      // 基本信息
      result.AppendLine($"=== {direction} PACKET DETAILS ===");
      result.AppendLine($"Time: {DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}");
      result.AppendLine($"Connection: {connectionType}");
      // A null packet is reported as 0 bytes instead of throwing.
      result.AppendLine($"Length: {packetData?.Length ?? 0} bytes");
      
      if (!string.IsNullOrEmpty(additionalInfo))
      {
        result.AppendLine($"Additional Info: {additionalInfo}");
      }
      
      result.AppendLine();
      
      // 详细数据包分析
      if (packetData != null && packetData.Length > 0)
      {
        // The full analysis repeats its own timestamp and connection lines under this summary.
        result.AppendLine(ParseRawPacketData(packetData, direction, connectionType));
      }
      else
      {
        result.AppendLine("No packet data available");
      }
      
      return result.ToString();
    }

    /// <summary>
    /// 格式化为简洁的十六进制信息
    /// </summary>
    public static string FormatSimplePacketInfo(byte[] packet, string direction)
    {
      if (packet == null || packet.Length == 0)
        return $"{DateTime.Now:HH:mm:ss.fff}:{direction}:Empty";
      
      // Bytes are joined with no separator, giving a line such as 10:15:02.345:RX:010300000001.
      string hexString = string.Join("", packet.Select(p => p.ToString("X2")));
      return $"{DateTime.Now:HH:mm:ss.fff}:{direction}:{hexString}";
    }

    /// <summary>
    /// 格式化为大写HEX的详细信息
    /// </summary>
    public static string FormatDetailedPacketInfoUppercase(byte[] packet, string direction, 
      string connectionType, string description)
    {
      if (packet == null || packet.Length == 0)
        return $"[{DateTime.Now:HH:mm:ss.fff}] {direction}: Empty packet";
      
      StringBuilder sb = new StringBuilder();
      sb.AppendLine($"[{DateTime.Now:HH:mm:ss.fff}] {direction} {connectionType} - {description}");
      sb.AppendLine($"Packet Length: {packet.Length} bytes");
      // ToUpper also upper-cases letters in the dump's ASCII column. The dump ends in a newline,
      // so AppendLine leaves a blank line after it.
      sb.AppendLine("Raw Data (Hex): " + FormatHexDump(packet).ToUpper());
      sb.AppendLine("Raw Data (ASCII): " + FormatAsciiRepresentation(packet));
      
      // 解析Modbus信息
      if (packet.Length >= 2)
      {
        // Only 2 bytes are needed here, fewer than in ParseRawPacketData. The analysis line is
        // skipped when the connection type is not recognised or the frame is too short for its
        // format, since the result is then empty.
        string modbusInfo = ParseModbusMessage(packet, connectionType);
        if (!string.IsNullOrEmpty(modbusInfo))
        {
          sb.AppendLine("Modbus Analysis: " + modbusInfo);
        }
      }
      
      sb.AppendLine(new string('-', 50));
      
      return sb.ToString();
    }
  }
}
