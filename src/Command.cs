/*
 * Runs when the ribbon button is pressed. It takes the current selection, builds one AutoNumber
 * and a Model that wraps it, and opens the settings window bound to that model. If no selected
 * element carries a Mark parameter, it shows a message instead. It also turns the command off in
 * family documents.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Windows;

namespace net.zaltatec.revit.autonumber
{
  [Transaction(TransactionMode.Manual)]
  [Regeneration(RegenerationOption.Manual)]
  public class Command : IExternalCommand, IExternalCommandAvailability
  {
    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
      UIDocument uidoc = commandData.Application.ActiveUIDocument;
      ElementSet selectedElements = uidoc.Selection.Elements;

      AutoNumber autonumber = new AutoNumber(commandData.Application, selectedElements);
      Model model = new Model(commandData.Application, selectedElements, autonumber);

      // Categories holds only categories of selected elements that have a Mark parameter, so zero
      // means there is nothing to number.
      if (model.Categories.Count ==  0)
      {
        TaskDialog.Show("Revit Auto Number", "Please select an element with a Mark parameter.");
      }
      else
      {
        MainWindow dialog = new MainWindow();
        dialog.DataContext = model;
        // Blocks until the window closes, and Succeeded is returned whatever the user did.
        dialog.ShowDialog();
      }

      return Result.Succeeded;
    }

    public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
    {
      if (applicationData.ActiveUIDocument.Document.IsFamilyDocument)
        return false;

      return true;
    }
  }
}
