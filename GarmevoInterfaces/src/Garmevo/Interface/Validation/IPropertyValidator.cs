/*
 * Describes a validator for one named property that exposes its validity and an error message.
 */
namespace Garmevo.Interface.Validation
{
    public interface IPropertyValidator
    {
        string PropertyName { get; set; }
        bool IsValid { get; }
        string PropertyDisplayName { get; set; }
        string GetValidationError();
    }
}
