/*
 * An About window whose text comes from assembly attributes, with an XML data provider resource
 * named "aboutProvider" as fallback. Each public property is computed when read.
 * CalculatePropertyValue reads the first attribute of the given type through reflection and, when
 * that yields an empty string, queries the XML with an XPath under ApplicationInfo. The XML
 * document is looked up through the window's resources and cached in xmlDoc. Clicking the
 * hyperlink passes its URI to the operating system.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Navigation;
using System.Xml;

namespace net.zaltatec.revit.autonumber.about
{
  /// <summary>
  /// Interaction logic for AboutBox.xaml
  /// </summary>
  public partial class AboutBox : Window
  {
    /// <summary>
    /// Each name must match a public property on the matching attribute class, such as Title on
    /// AssemblyTitleAttribute, or reflection finds nothing.
    /// </summary>
    private const string propertyNameTitle = "Title";
    private const string propertyNameDescription = "Description";
    private const string propertyNameProduct = "Product";
    private const string propertyNameCopyright = "Copyright";
    private const string propertyNameCompany = "Company";

    private const string xPathRoot = "ApplicationInfo/";
    private const string xPathTitle = "ApplicationInfo/Title";
    private const string xPathVersion = "ApplicationInfo/Version";
    private const string xPathDescription = "ApplicationInfo/Description";
    private const string xPathProduct = "ApplicationInfo/Product";
    private const string xPathCopyright = "ApplicationInfo/Copyright";
    private const string xPathCompany = "ApplicationInfo/Company";
    private const string xPathLink = "ApplicationInfo/Link";
    /// <summary>
    /// Selects the Uri attribute of the Link element, so GetLogicalResourceString returns that
    /// attribute's value rather than the element text.
    /// </summary>
    private const string xPathLinkUri = "ApplicationInfo/Link/@Uri";

    /// <summary>
    /// Stays null until the provider resource is found, and the lookup is retried on each read
    /// until then.
    /// </summary>
    private XmlDocument xmlDoc;

    protected AboutBox()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Setting Owner keeps the About box above the window that opened it.
    /// </summary>
    public AboutBox(Window parent) : this()
    {
      this.Owner = parent;
    }

    /// <summary>
    /// Handled is set only when a non-empty URI was given; otherwise the event goes on unhandled.
    /// </summary>
    private void hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
      if (e.Uri != null && !String.IsNullOrEmpty(e.Uri.OriginalString))
      {
        string uri = e.Uri.AbsoluteUri;
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(uri));
        e.Handled = true;
      }
    }

    public string ProductTitle
    {
      get
      {
        // When both the attribute and the XML are empty, the assembly file name is used, so a code
        // base ending in "RevitAutoNumber.dll" yields "RevitAutoNumber".
        string result = this.CalculatePropertyValue<AssemblyTitleAttribute>(propertyNameTitle, xPathTitle);

        if (string.IsNullOrEmpty(result))
        {
          result = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
        }
        return result;
      }
    }

    public string Version
    {
      get
      {
        string result = string.Empty;

        // The assembly version comes first, and the XML Version node is read only when it is null.
        Version appVersion = Assembly.GetExecutingAssembly().GetName().Version;
        if (appVersion != null)
        {
          result = appVersion.ToString();
        }
        else
        {
          result = this.GetLogicalResourceString(xPathVersion);
        }
       
        return result;
      }
    }

    public string Description
    {
      get
      {
        return this.CalculatePropertyValue<AssemblyDescriptionAttribute>(propertyNameDescription, xPathDescription);
      }
    }

    public string Product
    {
      get
      {
        return this.CalculatePropertyValue<AssemblyProductAttribute>(propertyNameProduct, xPathProduct);
      }
    }

    public string Copyright
    {
      get
      {
        return this.CalculatePropertyValue<AssemblyCopyrightAttribute>(propertyNameCopyright, xPathCopyright);
      }
    }

    public string Company
    {
      get
      {
        return this.CalculatePropertyValue<AssemblyCompanyAttribute>(propertyNameCompany, xPathCompany);
      }
    }

    public string LinkText
    {
      get
      {
        return this.GetLogicalResourceString(xPathLink);
      }
    }

    public string LinkUri
    {
      get
      {
        return this.GetLogicalResourceString(xPathLinkUri);
      }
    }

    /// <summary>
    /// Only the first attribute of type T is consulted, and a missing property leaves the result
    /// empty so the XML fallback runs.
    /// </summary>
    private string CalculatePropertyValue<T>(string propertyName, string xpathQuery)
    {
      string result = string.Empty;

      object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(T), false);
      if (attributes.Length > 0)
      {
        PropertyInfo info = attributes[0].GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
        if (info != null)
        {
          result = info.GetValue(attributes[0], null) as string;
        }
      }

      if (result == string.Empty)
      {
        result = this.GetLogicalResourceString(xpathQuery);
      }

      return result;
    }

    /// <summary>
    /// TryFindResource searches this window's resources and then outward through the application's,
    /// returning null instead of throwing when the key is absent.
    /// </summary>
    protected virtual XmlDocument ResourceXmlDocument
    {
      get
      {
        if (xmlDoc == null)
        {
          XmlDataProvider dataProvider = TryFindResource("aboutProvider") as XmlDataProvider;
          if (dataProvider != null)
          {
            xmlDoc = dataProvider.Document;
          }
        }
        return xmlDoc;
      }
    }

    /// <summary>
    /// An attribute node gives its value and an element gives its inner text; a missing document or
    /// node gives an empty string.
    /// </summary>
    protected virtual string GetLogicalResourceString(string xpathQuery)
    {
      string result = string.Empty;

      XmlDocument doc = this.ResourceXmlDocument;
      if (doc != null)
      {
        XmlNode node = doc.SelectSingleNode(xpathQuery);
        if (node != null)
        {
          if (node is XmlAttribute)
          {
            result = node.Value;
          }
          else
          {
            result = node.InnerText;
          }
        }
      }
      return result;
    }
  }
}
