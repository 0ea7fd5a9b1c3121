using System;

namespace Agilent.B1500.DataModels
{
	public interface IQualifiedDouble : ICloneable
	{
		double Value { get; set; }
		int SignificantDigits { get; }
		double Resolution { get; }
	}
}
