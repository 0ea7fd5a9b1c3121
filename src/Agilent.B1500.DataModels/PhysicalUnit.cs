namespace Agilent.B1500.DataModels
{
	public enum PhysicalUnit
	{
		Voltage,
		Current,
		Time,
		None
	}
}
