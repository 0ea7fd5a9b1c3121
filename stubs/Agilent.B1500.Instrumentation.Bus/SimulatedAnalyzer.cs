// Stand-in for a 4155B/C or 4156B/C on the bus: a simulated parameter analyzer behind IDeviceIO. It keeps the state
// the FLEX commands set and, on XE, measures a resistive load to ground on each channel into 6-byte data records.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Agilent.B1500.Instrumentation.Bus
{
	public class SimulatedAnalyzer : IDeviceIO
	{
		// Every channel drives this load to ground.
		private const double Load = 1000.0;

		// Error codes of this stand-in (positive: the library reads negative codes as time-outs).
		private const int UndefinedCommand = 100;
		private const int BadParameter = 120;
		private const int BadChannel = 130;
		private const int ChannelOff = 140;
		private const int NotSetUp = 150;
		private const int HighVoltageRefused = 524;

		// Data record: origin "measured", status bits (see DataFmtXBin6B).
		private const ulong Measured = 2;
		private const uint AdcOverflow = 0x20;
		private const uint ThisComplied = 0x80;
		private const uint DataEnded = 0x100;
		private const uint OtherComplied = 0x200;

		private static readonly double[] voltScales = { 2, 20, 40, 100, 200 };
		private static readonly double[] ampScales = { 1e-11, 1e-10, 1e-9, 1e-8, 1e-7, 1e-6, 1e-5, 1e-4, 1e-3, 1e-2, 1e-1, 1 };

		private readonly string model;
		private readonly int lineFrequency;
		private readonly string[] slots;
		private readonly SortedDictionary<int, Port> ports = new SortedDictionary<int, Port>();
		private readonly List<byte> output = new List<byte>();
		private readonly Queue<string> errors = new Queue<string>();
		private readonly List<ulong> data = new List<ulong>();
		private int timeout;
		private string listSeparator = ",";
		private bool flex;
		private int serviceRequestEnable;
		private int handedOut;
		private double clock;

		private Source sweep;
		private Source sync;
		private int mode;
		private int[] measured;
		private double holdTime;
		private double delayTime;
		private double pulseHold;
		private double pulseWidth;
		private double pulsePeriod;
		private double samplingHold;
		private double samplingInterval;
		private int samplingCount;
		private int integration;
		private double shortTime;
		private double longTime;
		private bool timeStamp;
		private bool abortOnCompliance;
		private bool interlockOpen;

		// model: "4155B", "4155C", "4156B" or "4156C"; slots: the UNT? reply, one "MODEL,REV" per slot in the order
		// GNDU, SMU1..SMU6, VSU/VMU module, PGU module ("0,0" for an empty slot).
		public SimulatedAnalyzer(string model, int lineFrequency, params string[] slots)
		{
			this.model = model;
			this.lineFrequency = lineFrequency;
			this.slots = slots;
			for (int i = 0; i < slots.Length; i++)
			{
				switch (slots[i].Split(',')[0])
				{
				case "0":
					break;
				case "GNDU":
					this.ports[26] = new Port("GNDU", 0, 0, 0, -1, 0, -1);
					break;
				case "HPSMU":
					this.ports[i] = new Port("HPSMU", 200, 1, 11, 15, 11, 20);
					break;
				case "MPSMU":
					this.ports[i] = new Port("MPSMU", 100, 0.1, 11, 14, 11, 19);
					break;
				case "HRSMU":
					this.ports[i] = new Port("HRSMU", 100, 0.1, 11, 14, 9, 19);
					break;
				case "VSUVMU":
				case "VSUVMUHR":
					for (int channel = 21; channel <= 22; channel++)
					{
						this.ports[channel] = new Port("VSU", 20, 0.1, 12, 12, 0, -1);
						this.ports[channel + 2] = new Port("VMU", 0, 0, 11, 12, 0, -1);
					}
					break;
				case "PGU":
					this.ports[27] = new Port("PGU", 40, 0.2, 0, -1, 0, -1);
					this.ports[28] = new Port("PGU", 40, 0.2, 0, -1, 0, -1);
					break;
				default:
					throw new ArgumentException("No such unit: " + slots[i]);
				}
			}
			Preset();
		}

		public event SrqEventHandler SrqAsserted;

		public int Timeout
		{
			get { return this.timeout; }
			set { this.timeout = value; }
		}

		public string ListSeparator
		{
			get { return this.listSeparator; }
			set { this.listSeparator = value; }
		}

		// The interlock terminal (the test fixture's lid): while it is open no unit outputs more than 40 V.
		public bool InterlockOpen
		{
			get { return this.interlockOpen; }
			set { this.interlockOpen = value; }
		}

		public void Write(string message)
		{
			foreach (string part in message.Split(';'))
			{
				if (part.Trim().Length != 0)
				{
					Execute(part.Trim());
				}
			}
		}

		public int ReadAsInt()
		{
			return int.Parse(ReadAsString(), NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		public string ReadAsString()
		{
			int end = this.output.IndexOf((byte)'\n');
			byte[] line = ReadAsByteArray(end < 0 ? this.output.Count : end + 1);
			return Encoding.ASCII.GetString(line).TrimEnd('\n');
		}

		public string[] ReadListAsStringArray()
		{
			return ReadAsString().Split(new string[] { this.listSeparator }, StringSplitOptions.None);
		}

		public byte[] ReadAsByteArray(int count)
		{
			if (this.output.Count == 0)
			{
				ThrowTimeoutException();
			}
			byte[] bytes = this.output.GetRange(0, Math.Min(count, this.output.Count)).ToArray();
			this.output.RemoveRange(0, bytes.Length);
			return bytes;
		}

		public byte ReadStatusByte()
		{
			return (byte)((this.output.Count != 0 ? 16 : 0) | (this.errors.Count != 0 ? 32 : 0));
		}

		public void Clear()
		{
			this.output.Clear();
		}

		public void ClearReadBuffer()
		{
			this.output.Clear();
		}

		public void Close()
		{
			this.output.Clear();
		}

		public void ThrowTimeoutException()
		{
			throw new ServiceInterface.TimeoutException("No reply from the " + this.model + " within " + this.timeout + " ms.");
		}

		// Power-on and *RST settings.
		private void Preset()
		{
			foreach (Port port in this.ports.Values)
			{
				port.On = false;
				port.Clear();
				port.Cmm = 0;
				port.Ri = 0;
				port.Rv = 0;
			}
			this.data.Clear();
			this.handedOut = 0;
			this.clock = 0;
			this.sweep = null;
			this.sync = null;
			this.mode = 0;
			this.measured = null;
			this.holdTime = 0;
			this.delayTime = 0;
			this.pulseHold = 0;
			this.pulseWidth = 1e-3;
			this.pulsePeriod = 10e-3;
			this.samplingHold = 0;
			this.samplingInterval = 2e-3;
			this.samplingCount = 100;
			this.integration = 2;
			this.shortTime = 640e-6;
			this.longTime = 16.0 / this.lineFrequency;
			this.timeStamp = false;
			this.abortOnCompliance = false;
		}

		private void Execute(string text)
		{
			int length = 0;
			while (length < text.Length && (char.IsLetter(text[length]) || "*:?".IndexOf(text[length]) >= 0))
			{
				length++;
			}
			string key = text.Substring(0, length).ToUpperInvariant();
			string rest = text.Substring(length).Trim();
			try
			{
				// SCPI (":...") in page mode, FLEX after US; common commands, CMD?, US, :PAGE and :SYST:ERR? in both.
				if (!key.StartsWith("*") && Array.IndexOf(new string[] { "CMD?", "US", ":PAGE", ":SYST:ERR?" }, key) < 0)
				{
					Require(key.StartsWith(":") != this.flex, UndefinedCommand, "Undefined command in " + (this.flex ? "FLEX" : "SCPI") + " mode: " + key);
				}
				string[] fields = rest.Length == 0 ? new string[0] : rest.Split(',');
				double[] p = new double[fields.Length];
				for (int i = 0; i < fields.Length; i++)
				{
					Require(double.TryParse(fields[i], NumberStyles.Float, CultureInfo.InvariantCulture, out p[i]), BadParameter, "Not a number: " + fields[i].Trim());
				}
				Run(key, p);
			}
			catch (Refusal refusal)
			{
				Queue(refusal);
			}
		}

		private void Queue(Refusal refusal)
		{
			this.errors.Enqueue(refusal.Code + ",\"" + refusal.Message + "\"");
			if (this.errors.Count == 1 && (this.serviceRequestEnable & 32) != 0 && this.SrqAsserted != null)
			{
				this.SrqAsserted(this, new SrqEventArgs(ReadStatusByte()));
			}
		}

		private void Run(string key, double[] p)
		{
			Port port;
			if (Array.IndexOf(new string[] { "CMD?", "US", ":PAGE", ":SYST:LFR?", "*IDN?", "UNT?", "*OPC?", ":SYST:ERR?", "*CLS", "*RST", "AB", "BC", "XE", "TSR", "SRP", "SPP" }, key) >= 0)
			{
				Args(p, 0, 0);
			}
			switch (key)
			{
			case "CMD?":
				Reply(this.flex ? "1" : "0");
				break;
			case "US":
			case ":PAGE":
				this.flex = key == "US";
				break;
			case ":SYST:LFR?":
				Reply(this.lineFrequency.ToString(CultureInfo.InvariantCulture));
				break;
			case "*IDN?":
				Reply("Agilent Technologies," + this.model + ",SIMULATED,1.0");
				break;
			case "UNT?":
				Reply(string.Join(";", this.slots));
				break;
			case "*OPC?":
				Reply("1");
				break;
			case ":SYST:ERR?":
				Reply(this.errors.Count == 0 ? "0,\"No error\"" : this.errors.Dequeue());
				break;
			case "*CLS":
				this.errors.Clear();
				break;
			case "*RST":
				Preset();
				break;
			case "*SRE":
				Args(p, 1, 1);
				this.serviceRequestEnable = Code(p[0], 0, 255);
				break;
			case "*ESE":
			case "CM":
			case "AZ":
				Args(p, 1, 1);
				Code(p[0], 0, key == "*ESE" ? 255 : 1);
				break;
			case "FMT":
				// 3 (6-byte records)[, mode 0 sweep or 1 sampling].
				Args(p, 1, 2);
				Code(p[0], 3, 3);
				Code(Optional(p, 1, 0), 0, 1);
				break;
			case "AB":
			case "SRP":
			case "SPP":
				// XE completes before it returns: there is no measurement left to abort. The PGU pulses are not modelled.
				break;
			case "BC":
				this.data.Clear();
				this.handedOut = 0;
				break;
			case "XE":
				Measure();
				break;
			case "RMD?":
				Args(p, 0, 1);
				HandOut(p.Length == 0 ? this.data.Count : Code(p[0], 1, int.MaxValue));
				break;
			case "TSC":
			case "TSR":
				Require(this.model.EndsWith("C"), UndefinedCommand, "No time stamp on the " + this.model + ": " + key);
				if (key == "TSC")
				{
					Args(p, 1, 1);
					this.timeStamp = Code(p[0], 0, 1) == 1;
				}
				else
				{
					this.clock = 0;
				}
				break;
			case "CN":
			case "CL":
			case "IN":
				foreach (Port each in Select(p))
				{
					// CN leaves a channel that is already on as it is; IN zeroes it.
					if (key != "CN" || !each.On)
					{
						each.Clear();
					}
					each.On = key == "CN" || (key == "IN" && each.On);
				}
				break;
			case "FL":
				Args(p, 1, 1 + this.ports.Count);
				Code(p[0], 0, 1);
				for (int i = 1; i < p.Length; i++)
				{
					Smu(p[i]);
				}
				break;
			case "CMM":
				Args(p, 2, 2);
				Smu(p[0]).Cmm = Code(p[1], 0, 3);
				break;
			case "RI":
				Args(p, 2, 2);
				port = Smu(p[0]);
				port.Ri = Ranged(p[1], port.ILow, port.IHigh);
				break;
			case "RV":
				Args(p, 2, 2);
				port = Meter(p[0]);
				port.Rv = Ranged(p[1], port.VLow, port.VHigh);
				break;
			case "RM":
				Args(p, 2, 3);
				Smu(p[0]);
				Code(p[1], 1, 3);
				Code(Optional(p, 2, 50), 1, 100);
				break;
			case "DV":
			case "DI":
				Args(p, 3, 4);
				port = Forcing(p[0], key == "DV");
				port.Dc = Checked(port, p[1], new Source(key == "DV", 0, p[2], p[2], Optional(p, 3)));
				break;
			case "PV":
			case "PI":
			case "MV":
			case "MI":
				Args(p, 4, 5);
				port = Smu(p[0]);
				Source source = Checked(port, p[1], new Source(key[1] == 'V', p[2], p[3], p[3], Optional(p, 4)));
				if (key[0] == 'P')
				{
					port.Pulse = source;
				}
				else
				{
					port.Sampling = source;
				}
				break;
			case "WV":
			case "WI":
			case "PWV":
			case "PWI":
				SetSweep(key, p);
				break;
			case "WSV":
			case "WSI":
				Args(p, 4, 6);
				this.sync = Checked(Forcing(p[0], key == "WSV"), p[1], new Source(key == "WSV", 0, p[2], p[3], Optional(p, 4)));
				this.sync.Channel = (int)p[0];
				this.sync.Power = Optional(p, 5);
				break;
			case "WT":
				Args(p, 2, 2);
				Require(0 <= p[0] && p[0] <= 655.35 && 0 <= p[1] && p[1] <= 65.535, BadParameter, "Sweep timing out of range.");
				this.holdTime = p[0];
				this.delayTime = p[1];
				break;
			case "WM":
			case "MSC":
				// Abort 1 off or 2 on[, post output 1 or 2]; a sampling (MSC) here never stops at a compliance.
				Args(p, 1, 2);
				bool abort = Code(p[0], 1, 2) == 2;
				Code(Optional(p, 1, 1), 1, 2);
				if (key == "WM")
				{
					this.abortOnCompliance = abort;
				}
				break;
			case "PT":
				Args(p, 2, 3);
				Require(0 <= p[0] && p[0] <= 655.35 && 0 < p[1] && (p.Length == 2 || p[1] < p[2]), BadParameter, "Pulse timing out of range.");
				this.pulseHold = p[0];
				this.pulseWidth = p[1];
				this.pulsePeriod = p.Length == 2 ? this.pulsePeriod : p[2];
				break;
			case "MT":
				Args(p, 3, 3);
				Require(-0.03 <= p[0] && p[0] <= 655.35 && 60e-6 <= p[1] && p[1] <= 65.534, BadParameter, "Sampling timing out of range.");
				this.samplingHold = p[0];
				this.samplingInterval = p[1];
				this.samplingCount = Code(p[2], 1, 10001);
				break;
			case "MCC":
				foreach (Port each in Select(p))
				{
					each.Sampling = null;
				}
				break;
			case "MM":
				SetMode(p);
				break;
			case "SLI":
				Args(p, 1, 1);
				this.integration = Code(p[0], 1, 3);
				break;
			case "SIT":
				Args(p, 2, 2);
				Require(0 < p[1] && p[1] <= 2, BadParameter, "Integration time out of range.");
				if (Code(p[0], 1, 2) == 1)
				{
					this.shortTime = p[1];
				}
				else
				{
					this.longTime = p[1];
				}
				break;
			case "SPG":
			case "MP":
			case "POR":
				Args(p, 2, 10);
				Require(Find(p[0]).Unit == "PGU", BadChannel, "No PGU at channel " + p[0] + ".");
				Require(p.Length == (Code(p[1], 0, 1) == 1 && key != "POR" ? 10 : 2), BadParameter, "Wrong number of parameters.");
				break;
			case "SSP":
				Args(p, 2, 2);
				Code(p[0], 1, 4);
				Code(p[1], 0, 3);
				break;
			default:
				throw new Refusal(UndefinedCommand, "Undefined command: " + key);
			}
		}

		private void SetSweep(string key, double[] p)
		{
			bool pulsed = key[0] == 'P';
			int offset = pulsed ? 1 : 0;
			Args(p, 7, 8);
			Port port = pulsed ? Smu(p[0]) : Forcing(p[0], key.EndsWith("V"));
			Source source = new Source(key.EndsWith("V"), pulsed ? p[3] : 0, p[3 + offset], p[4 + offset], Optional(p, 6 + offset));
			source.Channel = (int)p[0];
			source.Mode = Code(p[1], 1, pulsed ? 3 : 4);
			source.Steps = Code(p[5 + offset], 1, 1001);
			source.Pulsed = pulsed;
			source.Power = pulsed ? double.NaN : Optional(p, 7);
			Require(pulsed ? source.Mode != 2 : source.Mode % 2 == 1 || source.Value * source.Stop > 0, BadParameter, "A log sweep needs a start and stop of one sign; a pulsed sweep is linear.");
			this.sweep = Checked(port, p[2], source);
		}

		private void SetMode(double[] p)
		{
			Args(p, 2, 11);
			int value = Code(p[0], 2, 10);
			Require(value == 2 || value == 4 || value == 5 || value == 10, BadParameter, "Measurement mode " + value + " not available.");
			Require(value == 2 || value == 10 || p.Length == 2, BadParameter, "A pulsed measurement takes one channel.");
			int[] channels = new int[p.Length - 1];
			for (int i = 0; i < channels.Length; i++)
			{
				Meter(p[i + 1]);
				channels[i] = (int)p[i + 1];
				Require(Array.IndexOf(channels, channels[i], 0, i) < 0, BadParameter, "Channel " + channels[i] + " given twice.");
			}
			this.mode = value;
			this.measured = channels;
		}

		private void Measure()
		{
			this.data.Clear();
			this.handedOut = 0;
			Require(this.measured != null, NotSetUp, "No measurement mode (MM).");
			bool pulsed = this.mode == 4 || this.mode == 5;
			Source primary = this.mode == 10 ? null : this.sweep;
			Source follower = primary == null ? null : this.sync;
			bool pulsedBias = false;
			foreach (Port port in this.ports.Values)
			{
				pulsedBias |= port.On && port.Pulse != null;
			}
			Require(this.mode == 4 ? primary != null && primary.Pulsed : primary == null || !primary.Pulsed, NotSetUp, "A pulsed sweep (PWV/PWI) goes with MM 4 and only with it.");
			Require(this.mode != 5 || pulsedBias, NotSetUp, "MM 5 needs a pulsed bias (PV/PI).");
			Require(follower == null || primary.Mode % 2 == 1 || follower.Value * follower.Stop > 0, NotSetUp, "A log synchronous sweep needs a start and stop of one sign.");
			foreach (int channel in this.measured)
			{
				Require(this.ports[channel].On, ChannelOff, "Channel " + channel + " is off.");
			}
			Require(primary == null || this.ports[primary.Channel].On, ChannelOff, "The sweep channel is off.");
			Require(follower == null || this.ports[follower.Channel].On, ChannelOff, "The synchronous sweep channel is off.");

			int points = this.mode == 10 ? this.samplingCount : primary == null ? 1 : primary.Steps * (primary.Mode > 2 ? 2 : 1);
			double start = this.clock + (this.mode == 10 ? this.samplingHold : pulsed ? this.pulseHold : this.holdTime);
			this.clock = start;
			for (int k = 0; k < points; k++)
			{
				if (this.mode == 10)
				{
					this.clock = start + k * this.samplingInterval;
					this.data.Add((2UL << 44) | ((ulong)(k + 1) << 13));
				}
				else
				{
					this.clock = pulsed ? start + k * this.pulsePeriod + this.pulseWidth : this.clock + this.delayTime;
				}

				Dictionary<int, double[]> readings = new Dictionary<int, double[]>();
				bool anyComplied = false;
				foreach (KeyValuePair<int, Port> pair in this.ports)
				{
					if (pair.Value.On)
					{
						Source source = primary != null && pair.Key == primary.Channel ? primary
							: follower != null && pair.Key == follower.Channel ? follower
							: this.mode == 10 && pair.Value.Sampling != null ? pair.Value.Sampling
							: this.mode == 5 && pair.Value.Pulse != null ? pair.Value.Pulse
							: pair.Value.Dc;
						double[] reading = pair.Value.Solve(source, source == primary || source == follower ? source.At(primary, k) : source.Value);
						anyComplied |= reading[2] != 0;
						readings[pair.Key] = reading;
					}
				}

				foreach (int channel in this.measured)
				{
					if (this.timeStamp && this.mode != 10)
					{
						this.data.Add((3UL << 44) | ((ulong)Math.Round(this.clock / 1e-4) << 6) | (uint)channel);
					}
					this.data.Add(this.ports[channel].Record(channel, readings[channel], anyComplied));
					if (!pulsed && this.mode != 10)
					{
						this.clock += this.integration == 1 ? this.shortTime : this.integration == 3 ? this.longTime : 1.0 / this.lineFrequency;
					}
				}
				if (this.abortOnCompliance && anyComplied && this.mode != 10)
				{
					break;
				}
			}
			this.data[this.data.Count - 1] |= DataEnded;
		}

		// Moves up to count records to the output; the message terminator follows the last record of the measurement.
		private void HandOut(int count)
		{
			for (int i = 0; i < count && this.handedOut < this.data.Count; i++)
			{
				ulong record = this.data[this.handedOut++];
				for (int shift = 40; shift >= 0; shift -= 8)
				{
					this.output.Add((byte)(record >> shift));
				}
			}
			if (this.handedOut == this.data.Count)
			{
				this.output.Add((byte)'\n');
			}
		}

		private void Reply(string text)
		{
			this.output.AddRange(Encoding.ASCII.GetBytes(text + "\n"));
		}

		// The channels listed, or every channel.
		private IEnumerable<Port> Select(double[] p)
		{
			List<Port> selected = new List<Port>();
			foreach (double channel in p)
			{
				selected.Add(Find(channel));
			}
			return p.Length != 0 ? selected : new List<Port>(this.ports.Values);
		}

		private Port Find(double channel)
		{
			Port port = null;
			Require(channel == Math.Floor(channel) && this.ports.TryGetValue((int)channel, out port), BadChannel, "No unit at channel " + channel + ".");
			return port;
		}

		private Port Smu(double channel)
		{
			Port port = Find(channel);
			Require(port.Unit.EndsWith("SMU"), BadChannel, "No SMU at channel " + channel + ".");
			return port;
		}

		private Port Meter(double channel)
		{
			Port port = Find(channel);
			Require(port.Unit.EndsWith("SMU") || port.Unit == "VMU", BadChannel, "Channel " + channel + " does not measure.");
			return port;
		}

		private Port Forcing(double channel, bool voltage)
		{
			Port port = Find(channel);
			Require(voltage ? port.VMax > 0 : port.Unit.EndsWith("SMU"), BadChannel, "Channel " + channel + " cannot force " + (voltage ? "a voltage." : "a current."));
			return port;
		}

		// Source ranging 0 (auto) or a limited-auto range code of the unit; values and compliance within its limits.
		private Source Checked(Port port, double range, Source source)
		{
			Require(!this.interlockOpen || Volts(source) <= 40, HighVoltageRefused, "Interlock open: no output over 40 V.");
			if (range != 0)
			{
				Code(range, source.Voltage ? port.VLow : port.ILow, source.Voltage ? port.VHigh : port.IHigh);
			}
			double max = source.Voltage ? port.VMax : port.IMax;
			Require(Math.Abs(source.Base) <= max && Math.Abs(source.Value) <= max && Math.Abs(source.Stop) <= max, BadParameter, "Output beyond the unit's range.");
			Require(!(Math.Abs(source.Compliance) > (source.Voltage ? port.IMax : port.VMax)), BadParameter, "Compliance beyond the unit's range.");
			return source;
		}

		// The highest voltage a source may put out: its values, or the voltage compliance of a current source.
		private static double Volts(Source source)
		{
			return source.Voltage ? Math.Max(Math.Abs(source.Base), Math.Max(Math.Abs(source.Value), Math.Abs(source.Stop)))
				: double.IsNaN(source.Compliance) ? 0 : Math.Abs(source.Compliance);
		}

		private static int Ranged(double value, int low, int high)
		{
			return value == 0 ? 0 : Math.Sign(value) * Code(Math.Abs(value), low, high);
		}

		private static double Optional(double[] p, int index)
		{
			return Optional(p, index, double.NaN);
		}

		private static double Optional(double[] p, int index, double absent)
		{
			return index < p.Length ? p[index] : absent;
		}

		private static void Args(double[] p, int min, int max)
		{
			Require(min <= p.Length && p.Length <= max, BadParameter, "Wrong number of parameters.");
		}

		private static int Code(double value, int low, int high)
		{
			Require(value == Math.Floor(value) && low <= value && value <= high, BadParameter, "Parameter out of range: " + value.ToString(CultureInfo.InvariantCulture));
			return (int)value;
		}

		private static void Require(bool condition, int code, string message)
		{
			if (!condition)
			{
				throw new Refusal(code, message);
			}
		}

		private static double Scale(bool volts, int code)
		{
			return volts ? voltScales[code - 11] : ampScales[code - 9];
		}

		private sealed class Refusal : Exception
		{
			public readonly int Code;

			public Refusal(int code, string message)
				: base(message)
			{
				this.Code = code;
			}
		}

		private sealed class Source
		{
			public readonly bool Voltage;
			public readonly double Base;
			public readonly double Value;
			public readonly double Stop;
			public readonly double Compliance;
			public double Power = double.NaN;
			public int Channel;
			public int Mode = 1;
			public int Steps = 1;
			public bool Pulsed;

			public Source(bool voltage, double pulseBase, double value, double stop, double compliance)
			{
				this.Voltage = voltage;
				this.Base = pulseBase;
				this.Value = value;
				this.Stop = stop;
				this.Compliance = compliance;
			}

			// Point k of this sweep run with the primary's mode (1 linear, 2 log, 3 and 4 double) and number of steps.
			public double At(Source primary, int k)
			{
				int i = k < primary.Steps ? k : 2 * primary.Steps - 1 - k;
				double f = primary.Steps < 2 ? 0 : (double)i / (primary.Steps - 1);
				return primary.Mode % 2 == 0 ? this.Value * Math.Pow(this.Stop / this.Value, f) : this.Value + (this.Stop - this.Value) * f;
			}
		}

		private sealed class Port
		{
			public readonly string Unit;
			public readonly double VMax;
			public readonly double IMax;
			public readonly int VLow;
			public readonly int VHigh;
			public readonly int ILow;
			public readonly int IHigh;
			public bool On;
			public int Cmm;
			public int Ri;
			public int Rv;
			public Source Dc;
			public Source Pulse;
			public Source Sampling;

			public Port(string unit, double vMax, double iMax, int vLow, int vHigh, int iLow, int iHigh)
			{
				this.Unit = unit;
				this.VMax = vMax;
				this.IMax = iMax;
				this.VLow = vLow;
				this.VHigh = vHigh;
				this.ILow = iLow;
				this.IHigh = iHigh;
			}

			// 0 V out, 100 uA compliance on an SMU.
			public void Clear()
			{
				this.Dc = new Source(true, 0, 0, 0, this.Unit.EndsWith("SMU") ? 1e-4 : double.NaN);
				this.Pulse = null;
				this.Sampling = null;
			}

			// { volts, amps, complied, voltage forced } with the load to ground, clipped at the compliance.
			public double[] Solve(Source source, double value)
			{
				double limit = double.IsNaN(source.Compliance) ? (source.Voltage ? this.IMax : this.VMax) : Math.Abs(source.Compliance);
				if (source.Power > 0 && value != 0)
				{
					limit = Math.Min(limit, source.Power / Math.Abs(value));
				}
				double other = source.Voltage ? value / Load : value * Load;
				bool complied = Math.Abs(other) > limit;
				if (complied)
				{
					other = Math.Sign(other) * limit;
					value = source.Voltage ? other * Load : other / Load;
				}
				return source.Voltage
					? new double[] { value, other, complied ? 1 : 0, 1 }
					: new double[] { other, value, complied ? 1 : 0, 0 };
			}

			// CMM 0 (the default) reads the compliance side, 1 the current, 2 the voltage, 3 the force side. A VMU reads its voltage.
			public ulong Record(int channel, double[] reading, bool anyComplied)
			{
				bool volts = this.Unit == "VMU" || this.Cmm == 2 || (this.Cmm == 3) == (reading[3] == 1) && this.Cmm != 1;
				double value = volts ? reading[0] : reading[1];
				int setting = volts ? this.Rv : this.Ri;
				int high = volts ? this.VHigh : this.IHigh;
				int code = setting < 0 ? -setting : Math.Max(setting, volts ? this.VLow : this.ILow);
				while (setting >= 0 && code < high && Math.Abs(value) > Scale(volts, code))
				{
					code++;
				}
				uint status = (uint)channel | (reading[2] != 0 ? ThisComplied : anyComplied ? OtherComplied : 0);
				if (Math.Abs(value) > Scale(volts, code))
				{
					status |= AdcOverflow;
					value = Math.Sign(value) * Scale(volts, code);
				}
				long count = (long)Math.Round(value / Scale(volts, code) * 1e6);
				return (Measured << 46) | ((volts ? 0UL : 1UL) << 44) | ((ulong)code << 39) | (((ulong)count & 0x3FFFFFFUL) << 13) | status;
			}
		}
	}
}
