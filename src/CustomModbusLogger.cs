/*
 * Adapts the logger interface so that frames and messages end up as strings passed to one output
 * callback. Received and sent frames go through ModbusCommandParser, which picks the detailed or
 * the one-line hex layout from the form's flags as each frame arrives. Plain messages get a
 * bracketed level prefix.
 */
using System;
using NModbus;
using NModbus.Serial;

namespace ModbusSlaveToolPC
{
  public class CustomModbusLogger : IModbusLogger
  {
    private readonly Action<string> debugOutputCallback;
    private readonly string connectionType;
    private readonly frmMain mainForm;

    public CustomModbusLogger(Action<string> debugCallback, string connType, frmMain form)
    {
      this.debugOutputCallback = debugCallback;
      this.connectionType = connType;
      this.mainForm = form;
    }

    /// <summary>
    /// 记录接收到的数据帧（Master命令）
    /// </summary>
    public void LogFrameRx(byte[] frame)
    {
      // The frame checks come first, so the form's flags are only read for non-empty frames.
      // Turning monitoring off on the form silences frame logging at once, while plain messages
      // are still passed on.
      if (frame != null && frame.Length > 0 && mainForm.enablePacketMonitoring)
      {
        string frameInfo;
        
        if (mainForm.enableDetailedMessages)
        {
          // 使用大写HEX格式
          frameInfo = ModbusCommandParser.FormatDetailedPacketInfoUppercase(
            frame, "RX", connectionType, "Received from Master");
        }
        else
        {
          // 使用简洁十六进制格式
          frameInfo = ModbusCommandParser.FormatSimplePacketInfo(frame, "RX");
        }
        
        debugOutputCallback?.Invoke(frameInfo);
      }
    }

    /// <summary>
    /// 记录发送的数据帧（ModbusPC响应）
    /// </summary>
    public void LogFrameTx(byte[] frame)
    {
      if (frame != null && frame.Length > 0 && mainForm.enablePacketMonitoring)
      {
        string frameInfo;
        
        if (mainForm.enableDetailedMessages)
        {
          // 使用大写HEX格式
          frameInfo = ModbusCommandParser.FormatDetailedPacketInfoUppercase(
            frame, "TX", connectionType, "Sent to Master");
        }
        else
        {
          // 使用简洁十六进制格式
          frameInfo = ModbusCommandParser.FormatSimplePacketInfo(frame, "TX");
        }
        
        debugOutputCallback?.Invoke(frameInfo);
      }
    }

    // 实现接口的其他方法
    public void Information(string message)
    {
      debugOutputCallback?.Invoke($"[INFO] {message}");
    }

    public void Warning(string message)
    {
      debugOutputCallback?.Invoke($"[WARN] {message}");
    }

    public void Error(string message)
    {
      debugOutputCallback?.Invoke($"[ERROR] {message}");
    }

    public void Debug(string message)
    {
      debugOutputCallback?.Invoke($"[DEBUG] {message}");
    }

    public void Trace(string message)
    {
      debugOutputCallback?.Invoke($"[TRACE] {message}");
    }

    public void Log(LoggingLevel level, string message)
    {
      // 只记录Trace和Information级别
      if (level == LoggingLevel.Trace | level == LoggingLevel.Information)
      {
        // The non-short-circuit | above gives the same result as ||. Only Trace and Information
        // messages reach the callback, each with a millisecond timestamp such as 14:05:09.123, and
        // other levels are dropped here.
        debugOutputCallback?.Invoke($"[{DateTime.Now:HH:mm:ss.fff}] {message}");
      }
    }

    /// <summary>
    /// Answers yes for every level, so level filtering is left to Log.
    /// </summary>
    public bool ShouldLog(LoggingLevel level)
    {
      // 记录所有级别的日志，以便获取更详细的调试信息
      return true;
    }
  }
}
