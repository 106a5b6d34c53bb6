/// <summary>
/// The coin value a pickup is worth.
/// </summary>
public enum CollectibleType
{
	Standard_10,
	Standard_25,
	Standard_50,
	Standard_100
}
