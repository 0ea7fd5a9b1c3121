namespace Agilent.B1500.DataModels
{
	public interface IDescriptorSet
	{
		int Count { get; }
		IDescriptor this[int index] { get; }
		// -1 when absent
		int IndexOf(IDescriptor item);
	}
}
