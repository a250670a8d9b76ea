/*
 * Reads RevitAutoNumber.addin from the test output folder and loads the assembly named by its
 * Application entry. It then checks that the assembly is RevitAutoNumber and that the named type
 * is a public class implementing IExternalApplication.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using Autodesk.Revit.UI;
using Xunit;

namespace net.zaltatec.revit.autonumber.tests
{
  public class ManifestTests
  {
    /// <summary>
    /// Revit loads the DLL that the manifest names, from beside it, and starts the class it names.
    /// </summary>
    [Fact]
    public void ManifestNamesTheAddInDllAndItsExternalApplication()
    {
      string folder = AppDomain.CurrentDomain.BaseDirectory;
      XmlDocument manifest = new XmlDocument();
      manifest.Load(Path.Combine(folder, "RevitAutoNumber.addin"));
      // If no Application entry matches, addIn is null and the next line throws instead of failing
      // an assert.
      XmlNode addIn = manifest.SelectSingleNode("/RevitAddIns/AddIn[@Type='Application']");

      Assembly assembly = Assembly.LoadFrom(Path.Combine(folder, addIn["Assembly"].InnerText));
      Type application = assembly.GetType(addIn["FullClassName"].InnerText);
      Assert.Equal("RevitAutoNumber", assembly.GetName().Name);
      Assert.True(application != null && application.IsPublic && application.IsClass);
      Assert.True(typeof(IExternalApplication).IsAssignableFrom(application));
    }
  }
}
