// Stand-in for the Revit API (Autodesk.Revit.Attributes), which can't run here: only what src/ calls.
using System;

namespace Autodesk.Revit.Attributes
{
  public enum TransactionMode { Manual }

  public enum RegenerationOption { Manual }

  [AttributeUsage(AttributeTargets.Class)]
  public class TransactionAttribute : Attribute
  {
    public TransactionAttribute(TransactionMode mode) { }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class RegenerationAttribute : Attribute
  {
    public RegenerationAttribute(RegenerationOption option) { }
  }
}
