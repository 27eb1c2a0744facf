/*
 * Exercises ModbusCommandParser by printing its output to the console. TestCommandParser runs each
 * helper on fixed inputs, and SimulateMasterCommands wraps parsed data in FormatCommandInfo
 * banners as if commands had arrived. Neither method checks results, so correctness is judged by
 * reading the printed text.
 */
using System;

namespace ModbusSlaveToolPC
{
  /// <summary>
  /// Modbus调试功能测试类
  /// 用于验证主站命令解析功能
  /// </summary>
  public static class ModbusDebugTest
  {
    /// <summary>
    /// 测试命令解析功能
    /// </summary>
    public static void TestCommandParser()
    {
      Console.WriteLine("=== Modbus Command Parser Test ===");
      
      // 测试功能码解析
      Console.WriteLine("\n--- Function Code Parsing Test ---");
      // 0xFF is included to show the unknown-code text, Unknown Function Code 0xFF.
      byte[] functionCodes = { 1, 2, 3, 4, 5, 6, 15, 16, 0xFF };
      foreach (byte code in functionCodes)
      {
        Console.WriteLine($"Function code 0x{code:X2}: {ModbusCommandParser.GetFunctionCodeDescription(code)}");
      }
      
      // 测试寄存器数据解析
      Console.WriteLine("\n--- Register Data Parsing Test ---");
      // Four registers reach both the 32-bit and 64-bit paths. The first two give 0x56781234,
      // printed as 1450709556 both unsigned and signed because its top bit is clear.
      ushort[] registerData = { 0x1234, 0x5678, 0x9ABC, 0xDEF0 };
      string registerParsed = ModbusCommandParser.ParseRegisterData(registerData);
      Console.WriteLine(registerParsed);
      
      // 测试线圈数据解析
      Console.WriteLine("\n--- Coil Data Parsing Test ---");
      // Prints binary 10110100 and hex 01-00-01-01-00-01-00-00, one byte per coil.
      bool[] coilData = { true, false, true, true, false, true, false, false };
      string coilParsed = ModbusCommandParser.ParseCoilData(coilData);
      Console.WriteLine(coilParsed);
      
      // 测试命令信息格式化
      Console.WriteLine("\n--- Command Information Formatting Test ---");
      // Reuses the register text from above. The length 4 matches the four registers only because
      // it is passed by hand.
      string formattedInfo = ModbusCommandParser.FormatCommandInfo(
        "Holding Registers Write", 
        100, 
        4, 
        registerParsed);
      Console.WriteLine(formattedInfo);
      
      // 测试异常代码解析
      Console.WriteLine("\n--- Exception Code Parsing Test ---");
      // Lists every code the parser names, so none reaches the default branch.
      byte[] exceptionCodes = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x08, 0x0A, 0x0B };
      foreach (byte code in exceptionCodes)
      {
        Console.WriteLine($"Exception code 0x{code:X2}: {ModbusCommandParser.GetExceptionDescription(code)}");
      }
      
      Console.WriteLine("\n=== Test Completed ===");
    }
    
    /// <summary>
    /// 模拟主站命令处理
    /// </summary>
    public static void SimulateMasterCommands()
    {
      Console.WriteLine("\n=== Simulate Master Commands ===");
      
      // 模拟READ_HOLDING_REGISTERS命令
      Console.WriteLine("\n--- Simulate Read Holding Registers Command ---");
      // A read has no write data, so a fixed note fills the data section and 10 is the quantity
      // shown.
      ushort startAddress = 100;
      
      // 模拟返回的数据
      string readResult = ModbusCommandParser.FormatCommandInfo(
        "Holding Registers Read", 
        startAddress, 
        10, 
        "Read operation, no write data");
      Console.WriteLine(readResult);
      
      // 模拟WRITE_MULTIPLE_REGISTERS命令
      Console.WriteLine("\n--- Simulate Write Holding Registers Command ---");
      // Three registers reach the 32-bit lines but not the 64-bit double, which needs four.
      ushort[] writeData = { 0x1234, 0x5678, 0x9ABC };
      string parsedData = ModbusCommandParser.ParseRegisterData(writeData);
      string writeResult = ModbusCommandParser.FormatCommandInfo(
        "Holding Registers Write", 
        200, 
        3, 
        parsedData);
      Console.WriteLine(writeResult);
      
      // 模拟WRITE_MULTIPLE_COILS命令
      Console.WriteLine("\n--- Simulate Write Coils Command ---");
      bool[] coilData = { true, false, true, true, false, true, false, false };
      string coilParsed = ModbusCommandParser.ParseCoilData(coilData);
      string coilResult = ModbusCommandParser.FormatCommandInfo(
        "Coils Write", 
        50, 
        8, 
        coilParsed);
      Console.WriteLine(coilResult);
    }
  }
}
