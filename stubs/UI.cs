// Stand-in for the Revit API (Autodesk.Revit.UI), which can't run here: only what src/ calls, plus
// what a host needs to start the add-in. What Revit would show on screen is written to the console.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
  public enum Result { Succeeded }

  public interface IExternalApplication
  {
    Result OnStartup(UIControlledApplication application);
    Result OnShutdown(UIControlledApplication application);
  }

  public interface IExternalCommand
  {
    Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
  }

  public interface IExternalCommandAvailability
  {
    bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
  }

  public class ExternalCommandData
  {
    public ExternalCommandData(UIApplication application) { Application = application; }

    public UIApplication Application { get; private set; }
  }

  public class UIApplication
  {
    public UIApplication(UIDocument activeUIDocument) { ActiveUIDocument = activeUIDocument; }

    public UIDocument ActiveUIDocument { get; private set; }
  }

  public class Selection
  {
    public Selection() { Elements = new ElementSet(); }

    public ElementSet Elements { get; set; }
  }

  public class UIDocument
  {
    public UIDocument(Document document) { Document = document; Selection = new Selection(); }

    public Document Document { get; private set; }
    public Selection Selection { get; private set; }

    public void ShowElements(ElementId elementId)
    {
      Console.WriteLine("Showing element " + elementId.IntegerValue);
    }
  }

  public class UIControlledApplication
  {
    private readonly List<RibbonPanel> panels = new List<RibbonPanel>();

    public List<RibbonPanel> GetRibbonPanels() { return panels.ToList(); }

    /// <summary>
    /// As in Revit, a panel name is used once.
    /// </summary>
    public RibbonPanel CreateRibbonPanel(string panelName)
    {
      if (panels.Any(p => p.Name == panelName)) throw new ArgumentException("A panel named " + panelName + " exists already.");
      RibbonPanel panel = new RibbonPanel(panelName);
      panels.Add(panel);
      return panel;
    }
  }

  /// <summary>
  /// No ribbon is drawn here, so an added item is not kept.
  /// </summary>
  public class RibbonPanel
  {
    internal RibbonPanel(string name) { Name = name; }

    public string Name { get; private set; }

    public void AddItem(RibbonItemData item) { }
  }

  public abstract class RibbonItemData
  {
    public string ToolTip { get; set; }
  }

  public class PushButtonData : RibbonItemData
  {
    public PushButtonData(string name, string text, string assemblyName, string className) { }

    public string AvailabilityClassName { get; set; }
    public ImageSource LargeImage { get; set; }
  }

  public static class TaskDialog
  {
    public static void Show(string title, string mainInstruction)
    {
      Console.WriteLine(title + ": " + mainInstruction);
    }
  }
}
