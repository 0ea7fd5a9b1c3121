/*
 * Models one channel's port. Each public state change checks its IControlUnitIO argument, sends
 * the channel's own commands through an overridable step, and then passes the same change on to
 * the attached selector port. ChannelUnitPortCollection is a typed list of ports.
 * ChannelUnitPortMap indexes ports by channel, and Add refuses a second port for the same channel.
 * ChannelUnitPortProviderSet replaces a port with a more specific one when a standby or
 * non-standby state changes: it asks fixed provider lists in order, and the old port's selector
 * port carries over to the new one.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	/// <summary>An input buffer of cheannel unit. Implements most basic access interface.</summary>
	/// <remarks>
	/// Input buffer responds any query commands to the port.
	/// Input buffer holds port status.
	/// Input buffer implements protocol lag.
	/// Input buffer does not know codes of query commands.
	/// It identifies a port request with assigned number (channel identification number)
	/// and constructs full command code. Assignment mechanism is completely out of this class.
	/// </remarks>
	public class ChannelUnitPort {
		protected Intrinsics.Channel channel;
		/// <summary>
		/// Never null: the constructor and the setter below substitute a NullSelectorPort, so the
		/// state-change methods call it without checking.
		/// </summary>
		SelectorPort selectorPort;
		
		// Composition assemble
		public ChannelUnitPort() : this(Intrinsics.Channel.Null) {}
		/// <summary>
		/// The port takes only the unit's channel and does not keep a reference to the unit itself.
		/// </summary>
		public ChannelUnitPort(ChannelUnit unit) : this(Verify.NotNull(unit).Channel) {}
		protected ChannelUnitPort(Intrinsics.Channel channel) {
			this.channel = channel;
			selectorPort = new NullSelectorPort();
		}

		public Intrinsics.Channel Channel {
			get {
				return channel;
			}
		}
		public SelectorPort SelectorPort {
			get {
				return selectorPort;
			}
			set {
				// Assigning null restores a NullSelectorPort instead of storing null.
				selectorPort = (null == value) ? new NullSelectorPort() : value;
			}
		}

		/// <summary>
		/// Every state change follows the same order: the channel's commands first, then the
		/// selector port's matching step.
		/// </summary>
		public void Idle(IControlUnitIO cuio) {
			Throw.ForNull(cuio);
			IdleChannel(cuio);
			selectorPort.Idle(cuio);
		}
		public void Activate(IControlUnitIO cuio) {
			Throw.ForNull(cuio);
			ActivateChannel(cuio);
			selectorPort.Activate(cuio);
		}
		public void Inactivate(IControlUnitIO cuio) {
			Throw.ForNull(cuio);
			InactivateChannel(cuio);
			selectorPort.Inactivate(cuio);
		}
		public void Damp(IControlUnitIO cuio) {
			Throw.ForNull(cuio);
			DampChannel(cuio);
			selectorPort.Damp(cuio);
		}
		public void Stabilize(IControlUnitIO cuio) {
			Throw.ForNull(cuio);
			StabilizeChannel(cuio);
			selectorPort.Stabilize(cuio);
		}
		public void Resume(IControlUnitIO cuio) {
			Throw.ForNull(cuio);
			ResumeChannel(cuio);
			selectorPort.Resume(cuio);
		}

		/// <summary>
		/// Idle and Stabilize send Cn then In through Write, while Activate, Inactivate and Damp
		/// pass their commands to Enqueue. Subclasses override these steps to change the commands
		/// for one kind of channel.
		/// </summary>
		protected virtual void IdleChannel(IControlUnitIO cuio) {
			cuio.Write(new Intrinsics.Cn(this.channel));
			cuio.Write(new Intrinsics.In(this.channel));
		}
		protected virtual void ActivateChannel(IControlUnitIO cuio) {
			cuio.Enqueue(new Intrinsics.Cn(channel));
		}
		protected virtual void InactivateChannel(IControlUnitIO cuio) {
			cuio.Enqueue(new Intrinsics.Cl(channel));
		}
		protected virtual void DampChannel(IControlUnitIO cuio) {
			cuio.Enqueue(new Intrinsics.Cn(channel));
			cuio.Enqueue(new Intrinsics.In(channel));
		}
		protected virtual void StabilizeChannel(IControlUnitIO cuio) {
			cuio.Write(new Intrinsics.Cn(channel));
			cuio.Write(new Intrinsics.In(channel));
		}
		/// <summary>
		/// Resume reuses StabilizeChannel, so overriding StabilizeChannel also changes what Resume
		/// sends unless ResumeChannel is overridden as well.
		/// </summary>
		protected virtual void ResumeChannel(IControlUnitIO cuio) {
			StabilizeChannel(cuio);
		}
	}

	/// <summary>Provides collection of ChannelUnitPort.</summary>
	public class ChannelUnitPortCollection : System.Collections.CollectionBase {
		public ChannelUnitPortCollection() {}
		/// <summary>
		/// The array goes straight into InnerList, so CollectionBase's On-hooks are not raised;
		/// AddRange below does the same.
		/// </summary>
		public ChannelUnitPortCollection(ChannelUnitPort[] items) {
			InnerList.AddRange(items);
		}

		public ChannelUnitPort this[int index] {
			get {
				return (ChannelUnitPort)List[index];
			}
			set {
				List[index] = value;
			}
		}
		public int IndexOf(ChannelUnitPort item) { return List.IndexOf(item); }
		public bool Contains(ChannelUnitPort item) { return List.Contains(item); }
		public void Add(ChannelUnitPort item) { List.Add(item); }
		public void AddRange(ChannelUnitPort[] items) { InnerList.AddRange(items); }
		public void Insert(int index, ChannelUnitPort item) { List.Insert(index, item); }
		public void Remove(ChannelUnitPort item) { List.Remove(item); }
		public ChannelUnitPort[] ToArray() {
			return (ChannelUnitPort[])InnerList.ToArray(typeof(ChannelUnitPort));
		}
	}
	
	/// <summary>Provides map between assigned number and ChannelUnitPort instance.</summary>
	public class ChannelUnitPortMap {
		public ChannelUnitPortMap() {
			map = new System.Collections.Hashtable();
		}
		public int Count { get { return map.Count; } }
		public ChannelUnitPort this[Intrinsics.Channel channel] {
			get {
				// Hashtable returns null for a channel with no port instead of throwing.
				return (ChannelUnitPort)map[channel];
			}
			// Unlike Add, the setter replaces any port already mapped to the channel, and nothing
			// checks that the key matches value.Channel.
			set {
				Throw.ForNullArgs(channel, value);
				map[channel] = value;
			}
		}
		public void Add(ChannelUnitPort port) {
			Throw.ForNull(port);
			// A second port for the same channel is rejected with ArgumentException.
			if (map.ContainsKey(port.Channel)) {
				throw new System.ArgumentException();
			}
			map.Add(port.Channel, port);
		}
		public void Clear() { map.Clear(); }
		public ChannelUnitPort[] ToArray() {
			// The returned array follows the Hashtable's internal order, not the order in which
			// ports were added.
			ChannelUnitPort[] ports = new ChannelUnitPort[map.Values.Count];
			map.Values.CopyTo(ports, 0);
			return ports;
		}

		System.Collections.Hashtable map;
	}

	/// <summary>Provides an ascendant of ChannelUnitPort factories. Factory of ports for non-standby channels.</summary>
	public class ChannelUnitPortProviderSet {
		static readonly ISmuPortProvider[] smuProviders = new ISmuPortProvider[] {
			new HrSmuPortProvider(),
			new MpSmuPortProvider(),
			new HpSmuPortProvider(),
		};

		static readonly INonStandbyPortProvider[] nonStandbyPortProviders = new INonStandbyPortProvider[] {
			new HvSpguPortProvider(),
		};

		/// <summary>
		/// Providers are tried in array order and the first non-null port wins. The replacement
		/// takes currentPort's selector port, so selector state survives the swap. If no provider
		/// matches, currentPort is returned unchanged, so callers can assign the result without
		/// checking it.
		/// </summary>
		public ChannelUnitPort CreateStandbyOn(SmuVStepBiasIntrinsic intrinsic, ChannelUnitPort currentPort) {
			foreach (ISmuPortProvider provider in smuProviders) {
				ChannelUnitPort port = provider.CreateStandbyOn(intrinsic);
				if (null != port) {
					port.SelectorPort = currentPort.SelectorPort;
					return port;
				}
			}
			return currentPort;
		}
	
		public ChannelUnitPort CreateStandbyOn(SmuIStepBiasIntrinsic intrinsic, ChannelUnitPort currentPort) {
			foreach (ISmuPortProvider provider in smuProviders) {
				ChannelUnitPort port = provider.CreateStandbyOn(intrinsic);
				if (null != port) {
					port.SelectorPort = currentPort.SelectorPort;
					return port;
				}
			}
			return currentPort;
		}

		/// <summary>
		/// SMU providers are asked first and also receive currentPort. The non-standby providers,
		/// which see only the unit, are asked only when every SMU provider returns null.
		/// </summary>
		public ChannelUnitPort CreateNonStandbyOn(ChannelUnit unit, ChannelUnitPort currentPort) {
			foreach (ISmuPortProvider provider in smuProviders) {
				ChannelUnitPort port = provider.CreateNonStandbyOn(unit, currentPort);
				if (null != port) {
					port.SelectorPort = currentPort.SelectorPort;
					return port;
				}
			}
			foreach (INonStandbyPortProvider provider in nonStandbyPortProviders) {
				ChannelUnitPort port = provider.CreateNonStandbyOn(unit);
				if (null != port) {
					port.SelectorPort = currentPort.SelectorPort;
					return port;
				}
			}
			return currentPort;
		}

		public ChannelUnitPort CreateStandbyOff(ChannelUnit unit, ChannelUnitPort currentPort) {
			foreach (ISmuPortProvider provider in smuProviders) {
				ChannelUnitPort port = provider.CreateStandbyOff(unit);
				if (null != port) {
					port.SelectorPort = currentPort.SelectorPort;
					return port;
				}
			}
			return currentPort;
		}

		public ChannelUnitPort CreateNonStandbyOff(ChannelUnit unit, ChannelUnitPort currentPort) {
			foreach (ISmuPortProvider provider in smuProviders) {
				ChannelUnitPort port = provider.CreateNonStandbyOff(unit, currentPort);
				if (null != port) {
					port.SelectorPort = currentPort.SelectorPort;
					return port;
				}
			}
			foreach (INonStandbyPortProvider provider in nonStandbyPortProviders) {
				ChannelUnitPort port = provider.CreateNonStandbyOff(unit);
				if (null != port) {
					port.SelectorPort = currentPort.SelectorPort;
					return port;
				}
			}
			return currentPort;
		}
	}
}
