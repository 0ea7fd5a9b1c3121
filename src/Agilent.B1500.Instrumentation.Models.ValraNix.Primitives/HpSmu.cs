/*
 * Models an HPSMU channel unit and a typed collection of such units. HpSmu extends Smu with a
 * traits object shared by all instances, HP-specific current and voltage monitor decoders, an HP
 * descriptor and the model name HPSMU. HpSmuCollection casts the untyped items of
 * ChannelUnitCollection back to HpSmu for its indexers and arrays. Collect adds discovered units
 * to it, one per channel, and only when the unit query reports model HPSMU.
 */
using System;

using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.DataModels;

using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Bus.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
  public class HpSmu : Smu,
         IHpSmu
	{
	  public HpSmu()
	  {
	  }

	  /// <summary>
	  /// Revision is left null when only the channel is known.
	  /// </summary>
	  public HpSmu(Channel channel)
	  : this(channel, null)
	  {
	  }

	  public	HpSmu(Channel channel, string revision)
		: base(channel, revision)
	  {
	  }
		
          

      public override SmuTraits Traits
      {
          // Every HpSmu returns the same static HpSmuTraits instance.
          get { return traits; }
      }

      public override SmuMonitorDataDecoder CreateImDataDecoder(DatumDescriptor datumDscr)
      {
          return new HpSmuImDataDecoder(datumDscr);
      }

      public override SmuMonitorDataDecoder CreateVmDataDecoder(DatumDescriptor datumDscr)
      {
          return new HpSmuVmDataDecoder(datumDscr);
      }
      
	  public override SmuDescriptor CreateDescriptor(int number)
	  {
		  return SmuDescriptor.CreateHp(number);
	  }

	  protected override string GetModel()
	  {
		  return "HPSMU";
	  }

      private static readonly HpSmuTraits traits = new HpSmuTraits();
	}

    public class HpSmuCollection : ChannelUnitCollection, IChannelUnitCollectable, IHpSmuCollection
    {
      public HpSmuCollection()
      {
      }

      public HpSmuCollection(params HpSmu[] units)
       : base(units)
      {
      }

      protected HpSmuCollection(HpSmuCollection x)
        : base(x)
      {
      }

      IHpSmu IHpSmuCollection.this[int index]
      {
          get { return (HpSmu)base[index]; }
      }

      public HpSmu this[int index]
      {
       get { return (HpSmu)base[index]; }
      }

      ChannelUnit[] IChannelUnitCollectable.ToArray()
      {
          // Array covariance lets the typed HpSmu[] serve as the ChannelUnit[] the interface asks
          // for.
          return this.ToArray();
      }

      public HpSmu[] ToArray()
      {
       return (HpSmu[])ToArray(typeof(HpSmu));
      }

      public override object Clone()
      {
       return new HpSmuCollection(this);
      }

	  /// <summary>
	  /// Adds an HpSmu for the channel if the unit query result names an HPSMU.
	  /// </summary>
	  /// <param name="ch">Channel of the unit</param>
	  /// <param name="untQR">Unit query result</param>
	  /// <returns>true if a unit was added, otherwise false</returns>
	  public bool Collect(Channel ch, UntQR untQR)
	  {
		  try
		  {
			  if (untQR.Model == "HPSMU")
			  {
				  // A channel already in the collection is skipped, so finding the same channel
				  // again adds no duplicate and returns false.
				  if (this.IndexOf(ch) < 0)
				  {
					  Add(new HpSmu(ch, untQR.Revision));
					  return true;
				  }
			  }
			  return false;
		  }
		  catch (NullReferenceException)
		  {
			  // A null untQR shows up as a NullReferenceException when Model is read, and it is
			  // rethrown as an ArgumentNullException with no parameter name.
			  throw new ArgumentNullException();
		  }
	  }
    }
}
