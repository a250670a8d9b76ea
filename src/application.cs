/*
 * Revit calls OnStartup when loading this external application. It adds an "Auto Number" push
 * button to a ribbon panel, reusing an existing panel with the same name if one exists. The button
 * runs Command from this assembly, and the same class decides when the button is enabled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;


namespace net.zaltatec.revit.autonumber
{
  [Transaction(TransactionMode.Manual)]
  [Regeneration(RegenerationOption.Manual)]
  public class Application : IExternalApplication
  {
    public Result OnStartup(UIControlledApplication application)
    {
      RibbonPanel ribbonPanel = GetRibbonPanel(application, "Alex Sample");
      ribbonPanel.AddItem(GetRibbonItem());
      return Result.Succeeded;
    }

    public static RibbonItemData GetRibbonItem()
    {
      // The first argument is the button's internal name; the last must be the full type name of
      // the command class, which Revit loads from the assembly path given.
      PushButtonData button = new PushButtonData("Autonumbers elements with a Mark parameter",
                                                 "Auto\nNumber",
                                                 System.Reflection.Assembly.GetExecutingAssembly().Location,
                                                 "net.zaltatec.revit.autonumber.Command");
      button.ToolTip = "Autonumbers elements with a Mark parameter";
      // Revit asks this class through IExternalCommandAvailability whether the button is enabled
      // for the current document.
      button.AvailabilityClassName = "net.zaltatec.revit.autonumber.Command";
      // A pack URI that loads the icon embedded as a resource in the RevitAutoNumber assembly.
      button.LargeImage = new BitmapImage(new Uri("pack://application:,,,/RevitAutoNumber;Component/images/autonumber.png"));
      return button;
    }

    /// <summary>
    /// Matching on the exact panel name lets several buttons share one panel instead of creating a
    /// panel per call.
    /// </summary>
    RibbonPanel GetRibbonPanel(UIControlledApplication application, string name)
    {
      List<RibbonPanel> panels = application.GetRibbonPanels();

      foreach (RibbonPanel panel in panels)
	if (panel.Name.Equals(name)) return panel;

      return application.CreateRibbonPanel(name);
    }

    /// <summary>
    /// Nothing is held between startup and shutdown, so there is nothing to release.
    /// </summary>
    public Result OnShutdown(UIControlledApplication application)
    {
      return Result.Succeeded;
    }
  }
}
