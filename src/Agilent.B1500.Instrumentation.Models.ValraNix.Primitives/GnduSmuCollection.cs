/*
 * A typed collection of ground units that builds itself from unit queries. Collect adds a GnduSmu
 * for a channel when the reported model is GNDU and the channel is not yet held. The indexers and
 * ToArray cast the base collection's items to GnduSmu, and Clone copies through the protected copy
 * constructor.
 */
using System;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class GnduSmuCollection : ChannelUnitCollection, IChannelUnitCollectable, IGnduSmuCollection
	{
		public GnduSmuCollection()
		{
		}
		
		public GnduSmuCollection(params GnduSmu[] units) : base(units)
		{
		}
		
		protected GnduSmuCollection(GnduSmuCollection x) : base(x)
		{
		}
		
		IGnduSmu IGnduSmuCollection.this[int index]
		{
			get
			{
				return (GnduSmu) this[index];
			}
		}
		
		public new GnduSmu this[int index]
		{
			get
			{
				return (GnduSmu) base[index];
			}
		}
		
		ChannelUnit[] IChannelUnitCollectable.ToArray()
		{
		    return ToArray();
		}
		
		public new GnduSmu[] ToArray()
		{
		    return (GnduSmu[]) ToArray(typeof (GnduSmu));
		}
		
		public override object Clone()
		{
			return new GnduSmuCollection(this);
		}
		
		public bool Collect(Channel ch, UntQR untQR)
		{
			try
			{
				// IndexOf returns a non-negative index when the channel is present, so a second
				// query for the same channel adds nothing.
				if (untQR.Model != "GNDU" || 0 <= IndexOf(ch))
				{
					return false;
				}
				Add(new GnduSmu(ch, untQR.Revision));
				return true;
			}
			catch (NullReferenceException)
			{
				// A null untQR fails on its Model read, and that NullReferenceException is
				// reported as ArgumentNullException.
				throw new ArgumentNullException();
			}
		}
	}
}
