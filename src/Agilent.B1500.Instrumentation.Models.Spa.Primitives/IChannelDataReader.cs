using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	// A source of data rows: one value per datum, in the order of DatumDscrs.
	public interface IChannelDataReader
	{
		IDatumDescriptorSet DatumDscrs { get; }

		bool DataEnded { get; }

		void ClearDataEnded();

		// Fills buffer from offset with one row; returns the number of data, or -1 when the data have ended.
		int Read(int timeout, IQualifiedDouble[] buffer, int offset);
	}
}
