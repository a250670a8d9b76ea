/*
 * Tests the numbering against the in-memory document of the stubs. Each test makes walls, doors or
 * grids, selects some of them through Open, and sets the model's fields through Settings. It then
 * runs the same checks a click on Number runs, through Number, and reads the Marks back. ConsoleOf
 * captures what the stub UIDocument writes when it shows an element.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using net.zaltatec.revit.autonumber;
using Xunit;

namespace net.zaltatec.revit.autonumber.tests
{
  /// <summary>
  /// Builds AutoNumber and Model as Command.Execute does, and drives Model as MainWindow's bindings
  /// and its Number button do.
  /// </summary>
  public class AutoNumberTests
  {
    /// <summary>
    /// xUnit makes a new instance for each test, so each test starts with an empty document and its
    /// element ids start again at 1.
    /// </summary>
    private readonly Document document = new Document(false);
    private readonly UIDocument uidoc;
    private readonly UIApplication app;

    public AutoNumberTests()
    {
      uidoc = new UIDocument(document);
      app = new UIApplication(uidoc);
    }

    /// <summary>
    /// Each call makes a new Category, but ElementId compares by value, so all walls share category
    /// id 1 and all doors share id 2 when filtered.
    /// </summary>
    private Element Wall(string mark) { return new Element(document, new Category(1, "Walls"), mark); }

    private Element Door(string mark) { return new Element(document, new Category(2, "Doors"), mark); }

    /// <summary>
    /// Only for elements made with a non-null mark, since get_Parameter gives null otherwise and
    /// AsString would then throw.
    /// </summary>
    private static string Mark(Element element) { return element.get_Parameter(BuiltInParameter.ALL_MODEL_MARK).AsString(); }

    private Model Open(params Element[] selected)
    {
      // A fresh set each time, so the elements of an earlier Open don't stay selected.
      uidoc.Selection.Elements = new ElementSet();
      foreach (Element element in selected) uidoc.Selection.Elements.Insert(element);
      // AutoNumber and Model get the same set object, as the summary above says Command.Execute
      // does.
      ElementSet selectedElements = uidoc.Selection.Elements;
      AutoNumber autonumber = new AutoNumber(app, selectedElements);
      return new Model(app, selectedElements, autonumber);
    }

    private static void Settings(Model model, string categoryName, string start, string interval, string prefix)
    {
      model.Category = model.Categories.First(c => c.Name == categoryName);
      model.Start = start;
      model.Interval = interval;
      model.Prefix = prefix;
    }

    /// <summary>
    /// What a click on Number does; -1 where Start or Interval is not a whole number or the
    /// duplicate check stops it.
    /// </summary>
    private static int Number(Model model)
    {
      // && stops early, so HasNoDuplicateMark runs only after InitialiseSettings succeeds, and
      // AutoNumber runs only when both succeed.
      return model.InitialiseSettings() && model.HasNoDuplicateMark() ? model.AutoNumber() : -1;
    }

    private static string ConsoleOf(Action action)
    {
      TextWriter console = Console.Out;
      StringWriter output = new StringWriter();
      Console.SetOut(output);
      // The finally puts the real console back even if the action throws.
      try { action(); } finally { Console.SetOut(console); }
      return output.ToString().Trim();
    }

    [Fact]
    public void NumbersSelectedElementsOfTheCategoryInSelectionOrder()
    {
      Element first = Wall(""), door = Door("X"), second = Wall("old"), third = Wall("");
      Model model = Open(first, door, second, third);
      Settings(model, "Walls", "", "2", "D-");
      // An empty Start gives -1, and so does an Interval of 99999999999, which is beyond int's
      // 2147483647.
      Assert.Equal(-1, Number(model));
      Settings(model, "Walls", "5", "99999999999", "D-");
      Assert.Equal(-1, Number(model));
      Settings(model, "Walls", "5", "2", "D-");

      // Start 5 and Interval 2 give the three walls 5, 7 and 9 in selection order, so 3 elements
      // are numbered. The selected door is of another category and keeps X. The wall marked "old"
      // is overwritten although ClearExisting is off.
      Assert.Equal(3, Number(model));
      Assert.Equal(new[] { "D-5", "D-7", "D-9" }, new[] { first, second, third }.Select(Mark));
      Assert.Equal("X", Mark(door));
    }

    [Fact]
    public void WindowShowsSelectedCategoriesTheirCountAndThePreview()
    {
      Model model = Open(Wall(""), Door(""), new Element(document, new Category(3, "Grids"), null), Wall(""), Wall(""));
      Assert.Equal(new[] { "Doors", "Walls" }, model.Categories.Select(c => c.Name));
      Assert.Same(model.Categories[0], model.Category);
      Assert.Equal("1", model.NumberOfElements);
      Assert.Equal("1", model.Preview);

      string raised = null;
      // The handler keeps only the latest property name, so each assert sees the last event
      // raised.
      model.PropertyChanged += (sender, e) => raised = e.PropertyName;
      model.Category = model.Categories[1];
      Assert.Equal("NumberOfElements", raised);
      Assert.Equal("3", model.NumberOfElements);
      model.Prefix = "D-";
      model.Start = "5";
      model.Postfix = "/A";
      Assert.Equal("Preview", raised);
      Assert.Equal("D-5/A", model.Preview);

      Assert.Empty(Open(new Element(document, new Category(3, "Grids"), null)).Categories);
    }

    [Fact]
    public void MarkHeldInOtherCaseByAnotherElementOfTheCategoryStopsNumbering()
    {
      Element first = Wall(""), second = Wall("");
      // The door's D-5 is in another category, so it doesn't clash. The wall holding d-6 does
      // clash, case ignored, with the second number D-6.
      Door("D-5");
      Element holder = Wall("d-6");
      Model model = Open(first, second);
      Settings(model, "Walls", "5", "1", "D-");

      int result = 0;
      Assert.Equal("Showing element " + holder.Id.IntegerValue, ConsoleOf(() => result = Number(model)));
      Assert.Equal(-1, result);
      Assert.Equal(new[] { "", "", "d-6" }, new[] { first, second, holder }.Select(Mark));
    }

    [Fact]
    public void SelectedElementsHoldingTheMarksClashUnlessExistingMarksAreCleared()
    {
      // Numbering from 1 would give first D-1, which second holds, so the check stops it. With
      // ClearExisting the two are numbered D-1 and D-2.
      Element first = Wall("D-2"), second = Wall("D-1");
      Model model = Open(first, second);
      Settings(model, "Walls", "1", "1", "D-");

      int result = 0;
      ConsoleOf(() => result = Number(model));
      Assert.Equal(-1, result);

      model.ClearExisting = true;
      Assert.Equal(2, Number(model));
      Assert.Equal(new[] { "D-1", "D-2" }, new[] { first, second }.Select(Mark));
    }

    [Fact]
    public void CommandIsUnavailableInFamilyDocumentsOnly()
    {
      Command command = new Command();
      Assert.False(command.IsCommandAvailable(new UIApplication(new UIDocument(new Document(true))), new CategorySet()));
      Assert.True(command.IsCommandAvailable(app, new CategorySet()));
    }
  }
}
