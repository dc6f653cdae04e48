/*
 * Describes a field by a settable name and number.
 */
namespace LinkOS.Plugin.Abstractions
{
  public interface IFieldDescription
  {
    string FieldName { get; set; }
    int FieldNumber { get; set; }
  }
}
