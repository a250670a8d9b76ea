/*
 * View model behind the settings window. The constructor gathers the distinct, name-sorted
 * categories of selected elements that carry a Mark parameter, defaults Start and Interval to "1"
 * and selects the first category. The window edits string properties. InitialiseSettings parses
 * them and pushes them into the shared AutoNumber, after which HasNoDuplicateMark and AutoNumber
 * delegate to it. Setters raise PropertyChanged for the derived Preview and NumberOfElements
 * values so bound controls refresh.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace net.zaltatec.revit.autonumber
{
  public class Model : INotifyPropertyChanged
  {
    private UIApplication app;
    private ElementSet elements;

    private AutoNumber autonumber;

    public Model(UIApplication app, ElementSet selectedElements, AutoNumber autonumber)
    {
      this.app = app;
      this.elements = selectedElements;
      this.autonumber = autonumber;

      this.Start = "1";
      this.Interval = "1";

      this.Categories = new System.Collections.ObjectModel.ObservableCollection<Category>(GetSelectedCategories(selectedElements).OrderBy(x => x.Name));

      // With an empty selection Category stays null, which is why Command shows a message instead
      // of opening the window.
      if (Categories.Count > 0) this.Category = Categories.First();
    }

    /// <summary>
    /// Skips elements without a Mark parameter and deduplicates by category name through
    /// CategoryComparer, keeping the first Category object seen for each name.
    /// </summary>
    private List<Category> GetSelectedCategories(ElementSet elements)
    {
      CategoryComparer comparer = new CategoryComparer();

      List<Category> categories = new List<Category>();

      foreach (Element element in elements)
        if (((element.get_Parameter(BuiltInParameter.ALL_MODEL_MARK)) != null) && (!categories.Contains(element.Category, comparer)))
          categories.Add(element.Category);

      return categories;
    }

    /// <summary>
    /// Counts every selected element whose category id equals the current one, and is recomputed on
    /// each read of NumberOfElements.
    /// </summary>
    private int numberOfElementsOfCategorySelected()
    {
      int selectedElements = 0;
      foreach (Element element in this.elements)
        if (this.Category.Id.IntegerValue == element.Category.Id.IntegerValue) selectedElements++;

      return selectedElements;
    }

    public bool HasNoDuplicateMark()
    {
      return this.autonumber.HasNoDuplicateMark();
    }

    public int AutoNumber()
    {
      return this.autonumber.Renumber();
    }

    public bool InitialiseSettings()
    {
      // Start and Interval must parse as Int32; otherwise nothing is set and false is returned.
      int start, interval;
      // Parsing short-circuits, so a bad Start such as "1.5" returns false before Interval is
      // parsed.
      if (!int.TryParse(this.Start, out start) || !int.TryParse(this.Interval, out interval)) return false;
      this.autonumber.InitialiseSettings(this.Category, start, this.Prefix, this.Postfix, interval, this.ClearExisting);
      return true;
    }

    #region Properties

    public System.Collections.ObjectModel.ObservableCollection<Category> Categories { get { return this._categories; } set { _categories = value; } }
    /// <summary>
    /// Only NumberOfElements is announced, because the count depends on the chosen category.
    /// </summary>
    public Category Category { get { return _category; } set { _category = value; OnPropertyChanged("NumberOfElements"); } }
    public string Start { get { return _start; } set { _start = value; OnPropertyChanged("Preview"); } }
    public string Prefix { get { return _prefix; } set { _prefix = value; OnPropertyChanged("Preview"); } }
    public string Postfix { get { return _postfix; } set { _postfix = value; OnPropertyChanged("Preview"); } }
    public string Interval { get { return _interval; } set { _interval = value; OnPropertyChanged("Preview"); } }
    /// <summary>
    /// Shows just the first mark; prefix "A", Start "3" and no postfix display "A3".
    /// </summary>
    public string Preview { get { return _prefix + _start + _postfix; } }
    public bool ClearExisting { get { return _clearExisting; } set { _clearExisting = value; } }
    public string NumberOfElements { get { return numberOfElementsOfCategorySelected().ToString(); } }

    #endregion

    #region INotifyPropertyChanged Members

    /// <summary>
    /// Does nothing when no handler is attached.
    /// </summary>
    protected void OnPropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    public event PropertyChangedEventHandler PropertyChanged;

    #endregion

    /// <summary>
    /// Equality and hash both use Name, so two categories with the same name count as one.
    /// </summary>
    private class CategoryComparer : IEqualityComparer<Category>
    {
        public bool Equals(Category x, Category y)
        {
          if (Object.ReferenceEquals(x, y)) return true;
          if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null)) return false;
          return x.Name == y.Name;
        }

        public int GetHashCode(Category category)
        {
          if (Object.ReferenceEquals(category, null)) return 0;
          return category.Name.GetHashCode();
        }
    }

    private System.Collections.ObjectModel.ObservableCollection<Category> _categories;
    private Category _category;
    private string _start;
    private string _prefix;
    private string _postfix;
    private string _interval;
    private bool _clearExisting;
  }
}
