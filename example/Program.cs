using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace net.zaltatec.revit.autonumber.example
{
  /// <summary>
  /// Does Revit's part, on the Revit stand-in in stubs/: a document and a selection, the add-in's
  /// start, then a click on its button. Runs on Windows only (WPF).
  /// </summary>
  public static class Program
  {
    [STAThread]
    public static void Main()
    {
      Document document = new Document(false);
      List<Element> elements = new List<Element> {
        new Element(document, new Category(1, "Walls"), ""),
        new Element(document, new Category(2, "Doors"), "D1"),
        new Element(document, new Category(1, "Walls"), "W9"),
        new Element(document, new Category(1, "Walls"), ""),
        new Element(document, new Category(3, "Grids"), null)
      };
      UIDocument uidoc = new UIDocument(document);
      foreach (Element element in elements.GetRange(0, 4)) uidoc.Selection.Elements.Insert(element);
      UIApplication uiapp = new UIApplication(uidoc);

      // Revit runs WPF before it calls an add-in, so that pack URIs resolve.
      new System.Windows.Application();
      new Application().OnStartup(new UIControlledApplication());

      Command command = new Command();
      string message = string.Empty;
      if (command.IsCommandAvailable(uiapp, new CategorySet()))
        command.Execute(new ExternalCommandData(uiapp), ref message, new ElementSet());

      foreach (Element element in elements) {
        Parameter mark = element.get_Parameter(BuiltInParameter.ALL_MODEL_MARK);
        Console.WriteLine(element.Category.Name + " " + element.Id.IntegerValue + ": " + (mark == null ? "(no Mark)" : mark.AsString()));
      }
    }
  }
}
