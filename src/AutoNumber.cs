/*
 * Writes sequential Mark values onto the selected elements of one chosen category and checks
 * beforehand whether those marks already exist in the document. The constructor keeps the
 * selection and records its ids. InitialiseSettings must run before Renumber or
 * HasNoDuplicateMark, because both build marks from the category, start, prefix, postfix and
 * interval it stores. Both methods walk the selection in the same order and start numbering from
 * the shared counter, so the check tests exactly the marks Renumber would write while counter is
 * unchanged.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace net.zaltatec.revit.autonumber
{
  public class AutoNumber
  {
    /// <summary>
    /// Walked in enumeration order on every pass, so that order decides which element receives
    /// which number.
    /// </summary>
    private ElementSet selectedElements;

    private Category category;
    private int start;
    private string prefix;
    private string postfix;
    private int interval;
    private bool clearExisting;
    /// <summary>
    /// Starts at zero and is advanced only by Renumber, once per mark written.
    /// </summary>
    private int counter;

    private UIApplication app;

    /// <summary>
    /// Ids of every selected element, whatever its category, taken once so the duplicate query can
    /// leave the selection out.
    /// </summary>
    private ICollection<ElementId> elementids;

    public AutoNumber(UIApplication uIApplication, ElementSet selectedElements)
    {
      this.app = uIApplication;
      this.selectedElements = selectedElements;
      this.counter = 0;
      this.elementids = GenerateIdCollectionElements();
    }

    public void InitialiseSettings(Category category, int start, string prefix, string postfix, int interval, bool clearExisting)
    {
      this.category = category;
      this.start = start;
      this.prefix = prefix;
      this.postfix = postfix;
      this.interval = interval;
      this.clearExisting = clearExisting;
    }
    
    /// <summary>
    /// The nth matching element gets start + n * interval, so with start 10, interval 5, prefix
    /// "D-", no postfix and three matching elements, the marks are D-10, D-15 and D-20, and 3 is
    /// returned. Elements of other categories are skipped and use up no number.
    /// </summary>
    public int Renumber()
    {
      // Clearing commits in its own transaction before the numbering transaction starts.
      if (clearExisting) ClearExistingMarks();

      Transaction t = new Transaction(app.ActiveUIDocument.Document, "Set marks on selected elements");
      t.Start();
      foreach (Element element in selectedElements)
        if (category.Id.IntegerValue == element.Category.Id.IntegerValue) {
          string mark = buildMark(start + (counter * interval));
          element.get_Parameter(BuiltInParameter.ALL_MODEL_MARK).Set(mark);
          counter++; 
        }
      t.Commit();

      return counter;
    }

    public bool HasNoDuplicateMark()
    {
      int count = counter;

      foreach (Element element in selectedElements)
        if (category.Id.IntegerValue == element.Category.Id.IntegerValue) {
          string mark = buildMark(start + (count * interval));
          // Passing clearExisting as the exclusion flag ignores marks on selected elements only
          // when they are about to be blanked.
          if (!HasNoElementsWithMark(mark, clearExisting)) return false;
          count++;
        }

      return true;
    }

    private void ClearExistingMarks()
    {
      Transaction t = new Transaction(app.ActiveUIDocument.Document, "Clear marks on selected elements");
      t.Start();
      foreach (Element element in selectedElements)
        if (category.Id.IntegerValue == element.Category.Id.IntegerValue) {
          element.get_Parameter(BuiltInParameter.ALL_MODEL_MARK).Set(string.Empty);
        }
      t.Commit();
    }

    /// <summary>
    /// Matches non-type elements of the chosen category whose Mark equals mark; the false argument
    /// makes the string comparison case-insensitive. If there is a match, the first one is shown in
    /// the UI so the user can see the conflict.
    /// </summary>
    private bool HasNoElementsWithMark(string mark, bool excludeSelectedElements)
    {
      FilteredElementCollector collector = new FilteredElementCollector(app.ActiveUIDocument.Document);
      collector.WhereElementIsNotElementType();
      // apply filter rule
      ParameterValueProvider provider = new ParameterValueProvider(new ElementId(BuiltInParameter.ALL_MODEL_MARK));
      FilterStringRuleEvaluator evaluator = new FilterStringEquals();
      FilterRule rule = new FilterStringRule(provider, evaluator, mark, false);
      // make filter for the rule
      ElementParameterFilter filter = new ElementParameterFilter(rule);
      // apply filter to collector
      collector.OfCategoryId(category.Id);
      collector.WherePasses(filter);
      // exclude selection elements if option chosen
      if (excludeSelectedElements) collector.Excluding(elementids);

      if (collector.ToElementIds().Count > 0) app.ActiveUIDocument.ShowElements(collector.ToElementIds().First());

      return (collector.Count() == 0);
    }

    /// <summary>
    /// The integer is appended in decimal, so prefix "W", value 7 and postfix "a" give "W7a".
    /// </summary>
    private string buildMark(int value)
    {
      return prefix + value + postfix;
    }

    private List<ElementId> GenerateIdCollectionElements()
    {
      List<ElementId> ids = new List<ElementId>();

      foreach (Element element in selectedElements)
        ids.Add(element.Id);

      return ids;
    }
  }
}
