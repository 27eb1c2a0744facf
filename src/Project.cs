using VAkos; // XML配置管理类

namespace ModbusSlaveToolPC
{
  /// <summary>
  /// XML配置类，用于保存和读取应用程序配置
  /// 提供统一的配置文件操作接口
  /// </summary>
  public class Project
  {
    /// <summary>
    /// XML配置对象实例
    /// </summary>
    private Xmlconfig xcfgProject = new Xmlconfig();
    
    /// <summary>
    /// 项目文件路径
    /// </summary>
    private string sProjectFilePath = "";
    
    /// <summary>
    /// 获取或设置项目文件路径
    /// </summary>
    public string ProjectFilePath
    {
      get { return sProjectFilePath; }
      set
      {
        // Setting the path replaces the config object, so any unsaved changes made before are
        // discarded.
        xcfgProject = new Xmlconfig(value, true);
        sProjectFilePath = value;
      }
    }

    /// <summary>
    /// 保存配置到文件
    /// </summary>
    public void Save()
    {
      xcfgProject.Commit();
    }

    /// <summary>
    /// 获取窗体配置属性值
    /// </summary>
    /// <param name="windowsKey">窗体标识键</param>
    /// <param name="property">属性名称</param>
    /// <returns>属性值</returns>
    public string GetListSetting(string windowsKey, string property)
    {
      // Settings are stored at Setting/windowsKey/property.
      return xcfgProject.Settings["Setting"][windowsKey][property].Value;
    }

    /// <summary>
    /// 设置窗体配置属性值
    /// </summary>
    /// <param name="windowsKey">窗体标识键</param>
    /// <param name="property">属性名称</param>
    /// <param name="value">属性值</param>
    public void SetListSetting(string windowsKey, string property, string value)
    {
      xcfgProject.Settings["Setting"][windowsKey][property].Value = value;
    }

    /// <summary>
    /// 获取指定索引的描述信息
    /// </summary>
    /// <param name="windowsKey">窗体标识键</param>
    /// <param name="index">描述索引</param>
    /// <returns>描述信息</returns>
    public string GetDescription(string windowsKey, int index)
    {
      return xcfgProject.Settings["Setting"][windowsKey]["Description"+index.ToString()].Value;
    }

    /// <summary>
    /// 设置指定索引的描述信息
    /// </summary>
    /// <param name="windowsKey">窗体标识键</param>
    /// <param name="index">描述索引</param>
    /// <param name="description">描述信息</param>
    public void SetDescription(string windowsKey, int index, string description)
    {
      xcfgProject.Settings["Setting"][windowsKey]["Description"+index.ToString()].Value= description;
    }

    /// <summary>
    /// 获取指定索引的数据类型
    /// </summary>
    /// <param name="windowsKey">窗体标识键</param>
    /// <param name="index">数据类型索引</param>
    /// <returns>数据类型值</returns>
    public int GetDataType(string windowsKey, int index)
    {
      string type=xcfgProject.Settings["Setting"][windowsKey]["DataType"+index.ToString()].Value;

      // An empty stored value means data type 1; any other text that is not a number makes
      // int.Parse throw.
      if (type== "") type="1"; // 默认类型
      return int.Parse(type);
    }

    /// <summary>
    /// 设置指定索引的数据类型
    /// </summary>
    /// <param name="windowsKey">窗体标识键</param>
    /// <param name="index">数据类型索引</param>
    /// <param name="type">数据类型值</param>
    public void SetDataType(string windowsKey, int index, int type)
    {
      xcfgProject.Settings["Setting"][windowsKey]["DataType"+index.ToString()].Value = type.ToString();
    }

    /// <summary>
    /// 获取指定索引的单元格值
    /// </summary>
    /// <param name="windowsKey">窗体标识键</param>
    /// <param name="index">单元格值索引</param>
    /// <returns>单元格值</returns>
    public string GetCellValue(string windowsKey, int index)
    {
      // Unlike the other getters, any failure here gives an empty string instead of an exception.
      try
      {
        string value = xcfgProject.Settings["Setting"][windowsKey]["CellValue"+index.ToString()].Value;
        return value ?? "";
      }
      catch
      {
        return "";
      }
    }

    /// <summary>
    /// 设置指定索引的单元格值
    /// </summary>
    /// <param name="windowsKey">窗体标识键</param>
    /// <param name="index">单元格值索引</param>
    /// <param name="value">单元格值</param>
    public void SetCellValue(string windowsKey, int index, string value)
    {
      xcfgProject.Settings["Setting"][windowsKey]["CellValue"+index.ToString()].Value = value ?? "";
    }

    /// <summary>
    /// 获取已保存的窗体数量
    /// </summary>
    /// <returns>窗体数量</returns>
    public int WindowCount()
    {
      // Counts the window entries under Setting; the true argument is passed on to the library as
      // is.
      return xcfgProject.Settings["Setting"].ChildCount(true);
    }

    /// <summary>
    /// 清空所有窗体配置
    /// </summary>
    public void ClearWindows()
    {
      // Removes every saved window entry; the file only changes once Save is called.
      xcfgProject.Settings["Setting"].RemoveChildren();
    }
  }
}
