/*
 * Defines an attribute that holds one integer, MaxItems, set through its constructor and allowed
 * on properties, fields, parameters, interfaces, classes and methods.
 */
using System;

namespace YAHomeWindows.Common
{
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter |
                  AttributeTargets.Interface | AttributeTargets.Class | AttributeTargets.Method)]
  public class ContentAttribute : Attribute
  {
    public int MaxItems { get; set; }

    public ContentAttribute(int maxItems)
    {
      MaxItems = maxItems;
    }
  }
}
