namespace Agilent.B1500.DataModels
{
	public interface IDatumDescriptorSet
	{
		int Count { get; }
		DatumDescriptor this[int index] { get; }
	}
}
