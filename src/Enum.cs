using System;

namespace ModbusSlaveToolPC
{
  /// <summary>
  /// 数据显示格式枚举
  /// 定义数据在界面上的显示格式
  /// </summary>
  public enum DisplayFormat
  {
    /// <summary>
    /// 十六进制格式显示
    /// </summary>
    Hex,
    
    /// <summary>
    /// 16位有符号整数格式
    /// </summary>
    Int16,
    
    /// <summary>
    /// 16位无符号整数格式
    /// </summary>
    UInt16,
    
    /// <summary>
    /// 32位有符号整数格式（高位在前）
    /// </summary>
    Int32,
    
    /// <summary>
    /// 32位有符号整数格式（低位在前）
    /// </summary>
    Int32Inverse,
    
    /// <summary>
    /// 32位无符号整数格式（高位在前）
    /// </summary>
    UInt32,
    
    /// <summary>
    /// 32位无符号整数格式（低位在前）
    /// </summary>
    UInt32Inverse,
    
    /// <summary>
    /// 单精度浮点格式（IEEE 754，高位在前）
    /// </summary>
    Float,
    
    /// <summary>
    /// 单精度浮点格式（IEEE 754，低位在前）
    /// </summary>
    FloatInverse,
    
    /// <summary>
    /// 双精度浮点格式
    /// </summary>
    Double
  }

  /// <summary>
  /// Modbus功能码枚举
  /// </summary>
  public enum FunctionCode
  {
    /// <summary>
    /// 读线圈状态（功能码01）
    /// </summary>
    ReadCoilStatus = 1,
    
    /// <summary>
    /// 读离散输入状态（功能码02）
    /// </summary>
    ReadInputStatus = 2,
    
    /// <summary>
    /// 读保持寄存器（功能码03）
    /// </summary>
    ReadHoldingRegister = 3,
    
    /// <summary>
    /// 读输入寄存器（功能码04）
    /// </summary>
    ReadInputRegister = 4
  }

  /// <summary>
  /// 数据点操作类型枚举
  /// </summary>
  public enum PointOperation
  {
    /// <summary>
    /// 读取操作
    /// </summary>
    Read,
    
    /// <summary>
    /// 写入操作
    /// </summary>
    Write
  }
}
