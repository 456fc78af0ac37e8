namespace CommunityToolkit.Maui;

/// <summary>
/// Represents access modifier type.
/// </summary>
public enum AccessModifier
{
	/// <summary>
	/// Represents the public access modifier
	/// </summary>
	Public = 0,
	
	/// <summary>
	/// Represents the internal access modifier
	/// </summary>
	Internal = 1,

	/// <summary>
	/// Represents the protected internal access modifier
	/// </summary>
	ProtectedInternal = 2,
	
	/// <summary>
	/// Represents the protected access modifier
	/// </summary>
	Protected = 3,
	
	/// <summary>
	/// Represents the private protected access modifier
	/// </summary>
	PrivateProtected = 4,
	
	/// <summary>
	/// Represents the private access modifier
	/// </summary>
	Private = 5,
	
	/// <summary>
	/// Represents no access modifier.
	/// </summary>
	None = 6
}
