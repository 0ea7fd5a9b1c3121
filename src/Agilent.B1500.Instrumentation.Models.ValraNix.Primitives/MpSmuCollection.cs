/*
 * Gives a list of channel units a typed MPSMU view, with indexers and ToArray casting the base
 * collection's entries to MpSmu. Collect adds one MpSmu per channel from a unit query result.
 * Clone copies through the protected constructor.
 */
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;

using System;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
  public class MpSmuCollection : ChannelUnitCollection, IChannelUnitCollectable, IMpSmuCollection
  {
    public MpSmuCollection()
      : base()
    {
    }

    public MpSmuCollection(params MpSmu[] units)
      : base(units)
    {
    }

    protected MpSmuCollection(MpSmuCollection x)
      : base(x)
    {
    }

    IMpSmu IMpSmuCollection.this[int index]
    {
      get { return (MpSmu)base[index]; }
    }

    public new MpSmu this[int index]
    {
      get { return (MpSmu)base[index]; }
    }

    ChannelUnit[] IChannelUnitCollectable.ToArray()
    {
      return ToArray();
    }

    public new MpSmu[] ToArray()
    {
      // The untyped ToArray builds an array whose element type is MpSmu, which lets it be cast to
      // MpSmu[].
      return (MpSmu[])ToArray(typeof(MpSmu));
    }

    public override object Clone()
    {
      return new MpSmuCollection(this);
    }

    public bool Collect(Channel ch, Intrinsics.UntQR untQR)
    {
      try
      {
        // Rejects results whose model is not "MPSMU" and channels already held, so each channel
        // appears at most once.
        if (untQR.Model != "MPSMU" || IndexOf(ch) >= 0)
          return false;

        Add(new MpSmu(ch, untQR.Revision));

        return true;
      }
      catch (NullReferenceException)
      {
        // A null untQR fails on reading Model, and that failure is rethrown as
        // ArgumentNullException.
        throw new ArgumentNullException();
      }
    }
  }
}
