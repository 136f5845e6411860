namespace Intuit.Dalvevik.Interface.Validation
{
	/// <summary>
	/// Provide a method to check the validation of a data field then return the result
	/// </summary>
	public interface IPropertyValidator
	{
		/// <summary>
		/// Set separately from PropertyDisplayName, which holds the name shown to users.
		/// </summary>
		string PropertyName { get; set; }

		bool IsValid { get; }

		string PropertyDisplayName { get; set; }

		string GetValidationError();
	}
}
