namespace ModbusSlaveToolPC
{
  /// <summary>
  /// 全局数据存储类
  /// </summary>
  public static class GlobalData
  {
    // Modbus数据区域
    public static bool[] Data_DI = new bool[65536];      // 离散输入 (Discrete Inputs)
    /// <summary>
    /// All four areas hold bools, including the two register areas, one per Modbus address
    /// (65536 points).
    /// </summary>
    public static bool[] Data_DO = new bool[65536];      // 离散输出 (Discrete Outputs/Coils)
    public static bool[] Data_AI = new bool[65536];      // 输入寄存器 (Input Registers)
    public static bool[] Data_AO = new bool[65536];      // 保持寄存器 (Holding Registers)
    
    // 全局控制标志
    public static bool DisplayMessage = true;            // 数据包显示开关
  }
}
