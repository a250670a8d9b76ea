// Stand-in for the Revit API (Autodesk.Revit.DB), which can't run here: an in-memory document with
// only what src/ calls, plus what a host or a test needs to build a document.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
  public enum BuiltInParameter { ALL_MODEL_MARK }

  public class ElementId
  {
    public ElementId(int id) { IntegerValue = id; }

    public ElementId(BuiltInParameter parameter) : this((int)parameter) { }

    public int IntegerValue { get; private set; }

    public override bool Equals(object obj)
    {
      ElementId other = obj as ElementId;
      return other != null && other.IntegerValue == IntegerValue;
    }

    public override int GetHashCode() { return IntegerValue; }
  }

  public class Category
  {
    /// <summary>
    /// Revit's Category has no public constructor. Here a host or test can make a category with any
    /// id and name.
    /// </summary>
    public Category(int id, string name) { Id = new ElementId(id); Name = name; }

    public ElementId Id { get; private set; }
    public string Name { get; private set; }
  }

  /// <summary>
  /// Holds the elements in the order they were made, and whether a transaction is open.
  /// </summary>
  public class Document
  {
    internal readonly List<Element> elements = new List<Element>();
    internal Transaction openTransaction;

    public Document(bool isFamilyDocument) { IsFamilyDocument = isFamilyDocument; }

    public bool IsFamilyDocument { get; private set; }
  }

  public class Element
  {
    private readonly Dictionary<BuiltInParameter, Parameter> parameters = new Dictionary<BuiltInParameter, Parameter>();

    /// <summary>
    /// Adds the element to the document with the next id. A null mark makes an element without a
    /// Mark parameter.
    /// </summary>
    public Element(Document document, Category category, string mark)
    {
      document.elements.Add(this);
      // Ids here run 1, 2, 3 in the order elements are made; Revit assigns its own ids.
      Id = new ElementId(document.elements.Count);
      Category = category;
      if (mark != null) parameters[BuiltInParameter.ALL_MODEL_MARK] = new Parameter(document, mark);
    }

    public ElementId Id { get; private set; }
    public Category Category { get; private set; }
    public bool IsElementType { get; set; }

    public Parameter get_Parameter(BuiltInParameter parameter)
    {
      Parameter result;
      return parameters.TryGetValue(parameter, out result) ? result : null;
    }
  }

  public class Parameter
  {
    private readonly Document document;
    private string value;

    internal Parameter(Document document, string value) { this.document = document; this.value = value; }

    /// <summary>
    /// As in Revit, a document is changed only inside an open transaction.
    /// </summary>
    public bool Set(string value)
    {
      if (document.openTransaction == null) throw new InvalidOperationException("Modification outside of a transaction.");
      this.value = value;
      return true;
    }

    public string AsString() { return value; }
  }

  /// <summary>
  /// Empty here, whereas Revit's CategorySet holds categories that can be inserted and read; this
  /// stub only stands in as an argument.
  /// </summary>
  public class CategorySet { }

  public class ElementSet : IEnumerable
  {
    private readonly List<Element> elements = new List<Element>();

    public bool Insert(Element element)
    {
      if (elements.Contains(element)) return false;
      elements.Add(element);
      return true;
    }

    public IEnumerator GetEnumerator() { return elements.GetEnumerator(); }
  }

  public class Transaction
  {
    private readonly Document document;

    /// <summary>
    /// The name is dropped here, while Revit's Transaction keeps it and returns it from GetName.
    /// </summary>
    public Transaction(Document document, string name) { this.document = document; }

    /// <summary>
    /// Start and Commit return nothing here, while Revit's return a TransactionStatus.
    /// </summary>
    public void Start()
    {
      if (document.openTransaction != null) throw new InvalidOperationException("A transaction is already open.");
      document.openTransaction = this;
    }

    public void Commit()
    {
      if (document.openTransaction != this) throw new InvalidOperationException("The transaction has not been started.");
      document.openTransaction = null;
    }
  }

  /// <summary>
  /// Each call narrows this collector itself, over the document's elements in their order.
  /// </summary>
  public class FilteredElementCollector : IEnumerable<Element>
  {
    private IEnumerable<Element> elements;

    public FilteredElementCollector(Document document) { elements = document.elements; }

    public FilteredElementCollector WhereElementIsNotElementType() { return Narrow(e => !e.IsElementType); }

    public FilteredElementCollector OfCategoryId(ElementId categoryId) { return Narrow(e => e.Category != null && e.Category.Id.Equals(categoryId)); }

    public FilteredElementCollector WherePasses(ElementFilter filter) { return Narrow(filter.Passes); }

    public FilteredElementCollector Excluding(ICollection<ElementId> ids) { return Narrow(e => !ids.Contains(e.Id)); }

    public ICollection<ElementId> ToElementIds() { return elements.Select(e => e.Id).ToList(); }

    public IEnumerator<Element> GetEnumerator() { return elements.GetEnumerator(); }

    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    private FilteredElementCollector Narrow(Func<Element, bool> test)
    {
      elements = elements.Where(test).ToList();
      return this;
    }
  }

  public class ParameterValueProvider
  {
    private readonly ElementId parameter;

    public ParameterValueProvider(ElementId parameter) { this.parameter = parameter; }

    internal Parameter GetParameter(Element element) { return element.get_Parameter((BuiltInParameter)parameter.IntegerValue); }
  }

  public abstract class FilterStringRuleEvaluator
  {
    internal abstract bool Evaluate(string value, string ruleString, bool caseSensitive);
  }

  public class FilterStringEquals : FilterStringRuleEvaluator
  {
    internal override bool Evaluate(string value, string ruleString, bool caseSensitive)
    {
      return string.Equals(value, ruleString, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
    }
  }

  public abstract class FilterRule
  {
    internal abstract bool Passes(Element element);
  }

  /// <summary>
  /// An element without the parameter never passes.
  /// </summary>
  public class FilterStringRule : FilterRule
  {
    private readonly ParameterValueProvider provider;
    private readonly FilterStringRuleEvaluator evaluator;
    private readonly string ruleString;
    private readonly bool caseSensitive;

    public FilterStringRule(ParameterValueProvider provider, FilterStringRuleEvaluator evaluator, string ruleString, bool caseSensitive)
    {
      this.provider = provider;
      this.evaluator = evaluator;
      this.ruleString = ruleString;
      this.caseSensitive = caseSensitive;
    }

    internal override bool Passes(Element element)
    {
      Parameter parameter = provider.GetParameter(element);
      return parameter != null && evaluator.Evaluate(parameter.AsString(), ruleString, caseSensitive);
    }
  }

  public abstract class ElementFilter
  {
    internal abstract bool Passes(Element element);
  }

  public class ElementParameterFilter : ElementFilter
  {
    private readonly FilterRule rule;

    public ElementParameterFilter(FilterRule rule) { this.rule = rule; }

    internal override bool Passes(Element element) { return rule.Passes(element); }
  }
}
