/*
 * Reads responses as an int, a string, Csv or Ssv string arrays, or DataFmtXBin6B records, and
 * each of these reads has an overload taking an int timeout.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

	public interface IResponseReader {
		int ReadAsInt();
		int ReadAsInt(int timeout);
		string ReadAsString();
		string ReadAsString(int timeout);
		string[] ReadCsvAsStringArray();
		string[] ReadCsvAsStringArray(int timeout);
		string[] ReadSsvAsStringArray();
		string[] ReadSsvAsStringArray(int timeout);
		DataFmtXBin6B ReadAsDataFmtXBin6B();
		DataFmtXBin6B ReadAsDataFmtXBin6B(int timeout);
		/// <summary>
		/// Takes a caller-owned DataFmtXBin6BCollection plus a count and returns an int.
		/// </summary>
		int Read(DataFmtXBin6BCollection buffer, int count);
		int Read(DataFmtXBin6BCollection buffer, int count, int timeout);
		/// <summary>
		/// Query members take the command along with a read timeout, so they have no timeout-free
		/// overloads.
		/// </summary>
		int QueryAsInt(ICommand command, int readtimeout);
		string QueryAsString(ICommand command, int readtimeout);
		string[] QueryCsvAsStringArray(ICommand command, int readtimeout);
	}
}
