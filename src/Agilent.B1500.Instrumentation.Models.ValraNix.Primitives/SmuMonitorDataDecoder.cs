using System;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	/// <summary>
	/// Base class for decoding SMU monitor data.
	/// </summary>
	public abstract class SmuMonitorDataDecoder : ChannelDataDecoder
	{
		/// <summary>
		/// Status codes of the monitor data.
		/// </summary>
		public class StatusDescription
		{
			public const string Normal = "";
			public const string AdcOverflowed = "V";
			public const string Oscillated = "X";
			public const string OtherComplied = "T";
			public const string ThisComplied = "C";
			public const string SearchFailed = "F";
			public const string SearchStopped = "S";
			public const string DataInvalidated = "I";
		}

		/// <summary>
		/// Full scale count of the data.
		/// </summary>
		protected const double fmtxBin6BFullCount = 1000000.0;

		/// <summary>
		/// Returns the full scale of the range given in the data.
		/// </summary>
		/// <param name="data">Data</param>
		/// <returns>Full scale</returns>
		protected abstract double GetRangeFullScale(DataFmtXBin6B data);

		/// <summary>
		/// Create instance
		/// </summary>
		protected SmuMonitorDataDecoder()
		{
		}

		/// <summary>
		/// Create instance
		/// </summary>
		/// <param name="datumDscr"></param>
		protected SmuMonitorDataDecoder(DatumDescriptor datumDscr)
			: base(datumDscr)
		{
		}

		/// <summary>
		/// Decodes the data into a qualified value.
		/// </summary>
		/// <param name="data">Data</param>
		/// <returns><see cref="Agilent.B1500.DataModels.IQualifiedDouble"/> </returns>
		public override IQualifiedDouble Decode(DataFmtXBin6B data)
		{
			try
			{
				ValidityQualifier qualifier = CreateValidityQualifier (data.A, data.E);
				if (qualifier.Valid == false)
					return new QualifiedDouble (double.NaN, int.MaxValue, double.NaN, qualifier);
				return CreateValue (data, qualifier);
			}catch(System.ArgumentException)
			{
				return new QualifiedDouble (double.NaN, int.MaxValue, double.NaN, new InvalidValidityQualifier ());
			}
		}

		/// <summary>
		/// CreateValue
		/// </summary>
		/// <param name="data"></param>
		/// <param name="validity"></param>
		/// <returns></returns>
		protected IQualifiedDouble CreateValue(DataFmtXBin6B data
			,ValidityQualifier validity
			)
		{
			double fullScaleSize = this.GetRangeFullScale (data);
			double count = GetCount (data);
			return new QualifiedDouble 
				(
				fullScaleSize * count / fmtxBin6BFullCount
                , int.MaxValue
                ,fullScaleSize / fmtxBin6BFullCount
				,validity
				);
		}

		/// <summary>
		/// Get count.
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		protected static double GetCount(DataFmtXBin6B data)
		{
			if ((data.D & 0x2000000UL) != 0UL)
				return -1 * (int)(~(data.D - 1) & 0x1FFFFFFUL);
			return (int)data.D;
		}
		
		private static ValidityQualifier CreateValidityQualifier(
			UInt64 a
			,UInt64 e
			)
		{
			DataFmtXBin6B.DataOrigin origin = (DataFmtXBin6B.DataOrigin)a;
			if (origin == DataFmtXBin6B.DataOrigin.Body)
				return new ValidityQualifier (true);
			bool isValid = true;
			string description = string.Empty ;
			if (Asserted (e, DataFmtXBin6B.Status.AdcOverflowed))
			{  // V
				description += StatusDescription.AdcOverflowed ;
				isValid = false ;
			}
			if(Asserted(e,DataFmtXBin6B.Status.Oscillated))
			{ // X
				description += StatusDescription.Oscillated ;
			}
			if(Asserted(e,DataFmtXBin6B.Status.OtherComplied) )
			{ // T
				description += StatusDescription.OtherComplied ;
			}
			if(Asserted(e,DataFmtXBin6B.Status.ThisComplied))
			{ // C
				description += StatusDescription.ThisComplied ;
			}
			if(Asserted(e,DataFmtXBin6B.Status.DataInvalidated))
			{ // I
				description += StatusDescription.DataInvalidated ;
				isValid = false ;
			}
			return new ValidityQualifier(isValid, description) ;
		}

		private static bool Asserted(UInt64 e, DataFmtXBin6B.Status status)
		{
			return (((Int64)e & (long)status) != 0) ;
		}
  }
}
