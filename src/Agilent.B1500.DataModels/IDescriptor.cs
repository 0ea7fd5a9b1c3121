namespace Agilent.B1500.DataModels
{
	// ToString() returns Name; an empty Name means "none".
	public interface IDescriptor
	{
		string Name { get; }
	}
}
