/*
 * Reads measurement data in blocks, one raw item per channel decoder, and turns each block into
 * qualified values. Each Read writes a request through the command writer and reads items back
 * through the response reader until the block is full, an item flags data end, or an item carries
 * zero. It then decodes the block through the decoders in order. The block, the end flag and the
 * pending request persist between calls, so a Read interrupted by an exception resumes where it
 * stopped, and ClearDataEnded resets all three before a new run.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class DataFmtXBin6BReader : IChannelDataReader
	{
		private readonly IResponseReader reader;
		private readonly ICommandWriter writer;
		private readonly ChannelDataDecoder[] decoders;
		private readonly DatumDescriptorSet datumDscrs;
		/// <summary>
		/// Volatile so DataEnded callers on other threads see the latest value; once set, Read
		/// returns -1 until ClearDataEnded.
		/// </summary>
		private volatile bool dataEnded;
		private DataFmtXBin6BCollection block;
		private static readonly Fmt fmt;
		/// <summary>
		/// Non-null while a request has been written and its response not yet read, so a retried
		/// Read waits for that response instead of writing again.
		/// </summary>
		private Intrinsics.RmdQ rmdQ;
		private static readonly Intrinsics.RmdQ rmdQ1;
	
		/// <summary>
		/// Callers get a clone rather than the shared static instance.
		/// </summary>
		public static Fmt GetFmt()
		{
			return (Fmt) fmt.Clone();
		}
		
		static DataFmtXBin6BReader()
		{
			rmdQ1 = new Intrinsics.RmdQ(1);
			fmt = new Fmt();
			fmt.Format = Fmt.Formats.Asc6B;
			fmt.Mode = Fmt.Modes.Local;
		}

		public DataFmtXBin6BReader(IResponseReader reader, ICommandWriter writer, params ChannelDataDecoder[] decoders)
		{
			this.reader   = Verify.NotNull(reader);
			this.writer   = Verify.NotNull(writer);
			this.decoders = (ChannelDataDecoder[])Verify.ContainsNoNull(decoders);
			this.datumDscrs = new DatumDescriptorSet();
			for (int i = 0; i < this.decoders.Length; i++)
			{
				// Null decoders still take a slot in each block but add no descriptor, so the
				// count Read returns can be smaller than the decoder count.
				if (!(this.decoders[i] is NullChannelDataDecoder))
				{
					DatumDescriptor dscr = this.decoders[i].DatumDscr;
					try
					{
						datumDscrs.Add(dscr);
					}
					catch (ArgumentException)
					{
						// DatumDescriptorSet.Add rejects a repeated descriptor with
						// ArgumentException, which is reported here as a duplicate data name.
						throw new Spa.Primitives.ServiceInterface.DuplicateDataNameException(dscr.Name);
					}
				}
			}
			block      = new DataFmtXBin6BCollection();
			dataEnded  = false;
			rmdQ       = null;
		}
		
		public IDatumDescriptorSet DatumDscrs
		{
			get
			{
				return this.datumDscrs;
			}
		}
		
		public bool DataEnded
		{
			get
			{
				return this.dataEnded;
			}
		}
		
		public void ClearDataEnded()
		{
			this.block.Clear();
			this.dataEnded  = false;
			this.rmdQ       = null;
		}
		
		public DatumDescriptorSet CloneDatumDscrs()
		{
			return datumDscrs.Clone();
		}
	
		public int Read(int timeout, IQualifiedDouble[] buffer, int offset)
		{
			if (dataEnded)
			{
				block.Clear();
				return -1;
			}
			// Starts at block.Count so items read before an exception are kept and only the
			// missing ones are fetched.
			for (int i = block.Count; i < decoders.Length; i++)
			{
				if (rmdQ == null)
				{
					rmdQ = rmdQ1;
					writer.Write(rmdQ);
				}
				var data = reader.ReadAsDataFmtXBin6B(timeout);
				// Cleared only after a successful read; if the read throws, the request stays
				// pending.
				rmdQ = null;
				block.Add(data);
				data.Dump();
				if (Asserted(data, DataFmtXBin6B.Status.DataEnded))
				{
					dataEnded = true;
					// Pads the remaining slots with empty items so decoding can index every
					// decoder, then consumes one further string response.
					FillUp(block);
					reader.ReadAsString();
					break;
				}
				else if (data.Data == 0)
				{
					// A zero item ends the run without decoding; a block holding only that item is
					// discarded, otherwise it is padded and left for the next Read to clear.
					dataEnded = true;
					if (block.Count == 1)
					{
						block.Clear();
					}
					else
					{
						FillUp(block);
					}
					return -1;
				}
			}
			// Decoders returning null write nothing and do not advance offset; the return value is
			// still the descriptor count.
			for (int i = 0; i < decoders.Length; i++)
			{
				var qd = decoders[i].Decode(block[i]);
				if (qd != null)
				{
					buffer[offset++] = qd;
				}
			}
			block.Clear();
			return datumDscrs.Count;
		}
		
		/// <summary>
		/// Fills each row at the same offset; returns -1 as soon as a row hits the end, otherwise
		/// the last row's count, or 0 for an empty buffer.
		/// </summary>
		public int Read(int timeout, IQualifiedDouble[][] buffer, int offset)
		{
			int valueCount = 0;
			for (int i = 0; i < buffer.Length; i++)
			{
				valueCount = Read(timeout, buffer[i], offset);
				if (valueCount == -1)
				{
					return -1;
				}
			}
			return valueCount;
		}
		
		private void FillUp(DataFmtXBin6BCollection collection)
		{
			while (collection.Count < decoders.Length)
			{
				collection.Add(new DataFmtXBin6B());
			}
		}
		
		/// <summary>
		/// An item with B equal to 3 never asserts a status; otherwise the status bit is tested in
		/// E.
		/// </summary>
		private static bool Asserted(DataFmtXBin6B data, DataFmtXBin6B.Status status)
		{
			if (data.B == 3)
			{
				return false;
			}
			else
			{
				return (data.E & (uint) status) != 0;
			}
		}
	}
}
