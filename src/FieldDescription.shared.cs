/*
 * Plain mutable holder pairing a field name with its field number.
 */
using LinkOS.Plugin.Abstractions;

namespace LinkOS.Plugin
{
  public class FieldDescription : IFieldDescription
  {
    public string FieldName { get; set; }
    public int FieldNumber { get; set; }

    public FieldDescription()
    {
    }
  }
}
