// Stand-in for the VAkos XML configuration library (not served by NuGet here): a small settings
// store on System.Xml, with the members that Project.cs calls.
using System.IO;
using System.Linq;
using System.Xml;

namespace VAkos
{
  public class Xmlconfig
  {
    private readonly XmlDocument document = new XmlDocument();
    private readonly string fileName;

    public Xmlconfig()
    {
      document.AppendChild(document.CreateElement("xml"));
    }

    /// <summary>Loads the file; where it is missing and create is true, starts an empty document.</summary>
    public Xmlconfig(string fileName, bool create) : this()
    {
      this.fileName = fileName;
      if (!(create && !File.Exists(fileName)))
        document.Load(fileName);
    }

    public ConfigSetting Settings
    {
      get { return new ConfigSetting(document.DocumentElement); }
    }

    public void Commit()
    {
      document.Save(fileName);
    }
  }

  public class ConfigSetting
  {
    private readonly XmlElement element;

    public ConfigSetting(XmlElement element)
    {
      this.element = element;
    }

    /// <summary>The child of that name, created on first use.</summary>
    public ConfigSetting this[string name]
    {
      get
      {
        return new ConfigSetting(element[name]
          ?? (XmlElement)element.AppendChild(element.OwnerDocument.CreateElement(name)));
      }
    }

    public string Value
    {
      get { return element.InnerText; }
      set { element.InnerText = value; }
    }

    public int ChildCount(bool elementsOnly)
    {
      return elementsOnly ? element.ChildNodes.OfType<XmlElement>().Count() : element.ChildNodes.Count;
    }

    public void RemoveChildren()
    {
      element.RemoveAll();
    }
  }
}
