/*
 * Static argument checks that throw on bad input and otherwise return the checked value or index,
 * so a call can sit inline in an expression or a constructor chain. Every typed NotNull overload
 * comes down to the same null test, and the overload for channels also rejects the Channel.Null
 * value.
 */
using System;
using System.Collections;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
  internal class Verify
  {
    public static int ContainedIn(Array array, object item)
    {
      // Returns the item's index, or throws ArgumentException when the array does not contain the
      // item. A null array makes Array.IndexOf throw ArgumentNullException.
      int index = Array.IndexOf(array, item);
      if (index < 0) throw new ArgumentException();
      return index;
    }

    public static int ContainedIn(IDescriptorSet set, IDescriptor item)
    {
      // Same contract for descriptor sets, using the set's own IndexOf.
      int index = set.IndexOf(item);
      if (index < 0) throw new ArgumentException();
      return index;
    }

    public static int InRangeOf(Array array, int index)
    {
      try
      {
        // Valid indexes run from 0 to Length - 1; for a three-element array, both 3 and -1 throw
        // ArgumentOutOfRangeException. For a null array, reading Length throws
        // NullReferenceException, which is turned into ArgumentNullException.
        if (index < 0 || index >= array.Length) throw new ArgumentOutOfRangeException();
        return index;
      }
      catch (NullReferenceException)
      { throw new ArgumentNullException(); }
    }

    /// <summary>
    /// Returns the collection unchanged so it can be passed on; an empty collection passes.
    /// </summary>
    public static ICollection ContainsNoNull(ICollection collection)
    {
      if (collection == null) throw new ArgumentNullException();
      foreach(object item in collection)
      {
        if (item == null) throw new ArgumentException();
      }
      return collection;
    }

    public static Channel NotNull(Channel channel) 
    {
      ThrowForNull(channel);
      // The Channel.Null value is rejected too, with ArgumentException rather than
      // ArgumentNullException.
      if (channel.Equals(Channel.Null)) throw new ArgumentException();
      return channel;
    }

    public static DatumDescriptor NotNull(DatumDescriptor descriptor)
    {
      ThrowForNull(descriptor);
      return descriptor;
    }

    public static IDeviceIO NotNull(IDeviceIO io) 
    {
      ThrowForNull(io);
      return io;
    }

    public static ICommandWriter NotNull(ICommandWriter writer)
    {
      ThrowForNull(writer);
      return writer;
    }

    public static IResponseReader NotNull(IResponseReader reader)
    {
      ThrowForNull(reader);
      return reader;
    }

    public static IControlUnitIO NotNull(IControlUnitIO cuio)
    {
      ThrowForNull(cuio);
      return cuio;
    }
        
    public static ISetupContext NotNull(ISetupContext context)
    {
      ThrowForNull(context);
      return context;
    }

    public static ICloneable NotNull(ICloneable cloneable)
    {
      ThrowForNull(cloneable);
      return cloneable;
    }

    public static ChannelUnit NotNull(ChannelUnit unit)
    {
      ThrowForNull(unit);
      return unit;
    }

    public static MainFrame NotNull(MainFrame mainframe)
    {
      ThrowForNull(mainframe);
      return mainframe;
    }
   
    public static SmuDescriptor NotNull(SmuDescriptor dscr)
    {
      ThrowForNull(dscr);
      return dscr;
    }

    public static SpguDescriptor NotNull(SpguDescriptor dscr)
    {
      ThrowForNull(dscr);
      return dscr;
    }

    public static SmuTraits NotNull(SmuTraits traits)
    {
      ThrowForNull(traits);
      return traits;
    }
        
    public static Smu NotNull(Smu smu)
    {
      ThrowForNull(smu);
      return smu;
    }

    public static SmuIsRanging NotNull(SmuIsRanging ranging)
    {
      ThrowForNull(ranging);
      return ranging;
    }

    public static SmuVsRanging NotNull(SmuVsRanging ranging)
    {
      ThrowForNull(ranging);
      return ranging;
    }

    public static ResourceDescriptorSet NotNull(ResourceDescriptorSet set)
    {
      ThrowForNull(set);
      return set;
    }

    public static Switch NotNull(Switch value)
    {
      ThrowForNull(value);
      return value;
    }

    public static IQualifiedDouble NotNull(IQualifiedDouble value)
    {
      ThrowForNull(value);
      return value;
    }

    /// <summary>
    /// Catch-all overload, chosen when no typed overload matches the argument's static type.
    /// </summary>
    public static object NotNull (object obj) 
    {
      ThrowForNull(obj);
      return obj;
    }

    /// <summary>
    /// The single check behind every NotNull overload.
    /// </summary>
    private static void ThrowForNull(object obj)
    {
      if (obj == null) throw new ArgumentNullException();
    }

  }
}
