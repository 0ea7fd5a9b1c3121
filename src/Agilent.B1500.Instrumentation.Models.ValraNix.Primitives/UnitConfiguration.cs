/*
 * Models which channel units sit in the instrument's slots and derives cached lookups from them.
 * Slot replies come either from the instrument or from strings set through SlotConfiguration.
 * Collect offers every channel of each slot to seven typed unit collections in turn. GetMap builds
 * a ResourceMap that leaves out masked slots, GetMasklessMap builds one over all slots, and
 * GetPorts builds one port per unit in the masked map. Each cache is built on first read and
 * dropped when the mask or the slot configuration changes, so the next read rebuilds it.
 */
using System;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using System.Collections;
using System.Xml.Serialization;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
  [XmlRoot("UnitConfiguration", Namespace="Agilent.B1500.Instrumentation.Models.ValraNix.Primitives")]
  public class UnitConfiguration: ICloneable
  {
    /// <summary>
    /// The parameterless form starts with a default main frame and no slot data.
    /// </summary>
    public UnitConfiguration(): this(new Ag4155CMainFrame()) {}

    /// <summary>
    /// Queries the instrument at construction. Both arguments must be non-null, and the parsed
    /// replies are stored and collected before the constructor returns.
    /// </summary>
    public UnitConfiguration(MainFrame mainframe, IControlUnitIO cuio): this(Verify.NotNull(mainframe))
    {
      Verify.NotNull(cuio);
      Collect(slots = GetUntQRs(cuio));
    }

    public UnitConfiguration(MainFrame mainFrame)
    {
      this.slots = null;
      this.mainFrame = mainFrame;
      this.hpSmus = new HpSmuCollection();
      this.mpSmus = new MpSmuCollection();
      this.hrSmus = new HrSmuCollection();
      this.vsus = new VsuSmuCollection();
      this.vmus = new VmuSmuCollection();
      this.gndus = new GnduSmuCollection();
      this.hvSpgus = new HvSpguCollection();
      this.slotMask = new ArrayList();
      this.map = null;
      this.masklessMap = null;
      this.ports = null;
    }

    /// <summary>
    /// Copy used by Clone. Slot replies and unit collections are cloned and the main frame is
    /// shared. The mask and all caches start empty, so a clone has no masked slots even if its
    /// source had some.
    /// </summary>
    protected UnitConfiguration(UnitConfiguration x)
    {
      this.slots = (x.slots == null)? null: (UntQR [])x.slots.Clone();
      this.mainFrame = x.mainFrame;
      this.hpSmus = (HpSmuCollection)x.hpSmus.Clone();
      this.mpSmus = (MpSmuCollection)x.mpSmus.Clone();
      this.hrSmus = (HrSmuCollection)x.hrSmus.Clone();
      this.vsus = (VsuSmuCollection)x.vsus.Clone();
      this.vmus = (VmuSmuCollection)x.vmus.Clone();
      this.gndus = (GnduSmuCollection)x.gndus.Clone();
      this.hvSpgus = (HvSpguCollection)x.hvSpgus.Clone();
      this.slotMask = new ArrayList();
      this.map = null;
      this.masklessMap = null;
      this.ports = null;
    }

    [XmlIgnore]
    public ResourceMap Map
    {
      get { return GetMap(); }
    }

    [XmlIgnore]
    public ResourceMap MasklessMap
    {
      get { return GetMasklessMap(); }
    }

    [XmlIgnore]
    public ChannelUnitPortMap Ports
    {
      get { return GetPorts(); }
    }

    [XmlIgnore]
    public MainFrame MainFrame 
    {
      get { return mainFrame;}
    }

    [XmlIgnore]
    public HpSmuCollection HpSmus 
    {
      get { return hpSmus;}
    }

    [XmlIgnore]
    public MpSmuCollection MpSmus 
    {
      get { return mpSmus;}
    }

    [XmlIgnore]
    public HrSmuCollection HrSmus 
    {
      get { return hrSmus;}
    }

    [XmlIgnore]
    public VsuSmuCollection Vsus 
    {
      get { return vsus;}
    }

    [XmlIgnore]
    public VmuSmuCollection Vmus 
    {
      get { return vmus;}
    }

    [XmlIgnore]
    public GnduSmuCollection Gndus 
    {
      get { return gndus;}
    }

    [XmlIgnore]
    public HvSpguCollection HvSpgus 
    {
      get { return hvSpgus;}
    }

    public bool SelectorAvailable
    {
      // True when the masked map holds at least one pulse-generator descriptor; reading this
      // builds the map if needed.
      get { return GetMap().SpguDescriptors.Count > 0; }
    }

    public string [] SlotConfiguration
    {
      get 
      {
        // Composes the stored replies back into strings. Returns null when no configuration has
        // been read or set.
        return (this.slots == null)?null: UntQR.ComposeResponse(this.slots);
      }

      set { SetSlotConfiguration(value); }
    }

    public object Clone()
    {
      return new UnitConfiguration(this);
    }
        
    public UnitConfiguration SetMainFrame(MainFrame mainFrame)
    {
      // A null argument falls back to a default main frame. The method returns this so calls can
      // be chained.
      this.mainFrame = (mainFrame == null? new Ag4155CMainFrame(): mainFrame);
      return this;
    }

    public ChannelUnit [] GetChannelUnits()
    {
      return GetMap().GetChannelUnits();
    }

    public Smu [] GetSmus()
    {
      return GetMap().GetSmus();
    }

    public Spgu [] GetSpgus()
    {
      return GetMap().GetSpgus();
    }
        
    /// <summary>
    /// Returns the first unmasked unit that the comparer reports as equal to target, or null if
    /// none matches. The candidate is always passed as the first argument.
    /// </summary>
    public ChannelUnit Find(ChannelUnit target, IComparer comparer)
    {
      Verify.NotNull(comparer);
      ChannelUnit [] channelUnits = GetMap().GetChannelUnits();
      foreach(ChannelUnit unit in channelUnits) 
      {
        if (comparer.Compare(unit,  target) == 0) return unit;
      }
      return null;
    }

    public void Mask(Slot slot)
    {
      // Masking an already masked slot does nothing and keeps the caches. Otherwise the map and
      // the ports are dropped because both depend on the mask; the maskless map stays.
      if (slotMask.IndexOf(slot) < 0)
      {
        slotMask.Add(slot);
        ClearMap();
        ClearPorts();
      }
    }

    public void Unmask(Slot slot)
    {
      int index = slotMask.IndexOf(slot);
      // Unmasking a slot that is not masked leaves everything, caches included, as it is.
      if (index >= 0) 
      {
        slotMask.RemoveAt(index);
        ClearMap();
        ClearPorts();
      }
    }

    private void SetSlotConfiguration(string[] value)
    {
      if (value == null) 
      {
        this.slots = null;
        return;
      }
      // The parsed replies are added to the collections before the caches are cleared. All three
      // caches go, because even the maskless map is built from the collections.
      Collect(this.slots = UntQR.Parse(value));
      ClearMasklessMap();
      ClearMap();
      ClearPorts();
    }

    private IChannelUnitCollectable [] EnumerateConcretes()
    {
      // The order matters: Collect offers each channel to the collections in this order.
      return new IChannelUnitCollectable []{ 
            hpSmus, 
            mpSmus, 
            hrSmus, 
            vsus, 
            vmus,
            gndus,
            hvSpgus
      };
    }

    #region Create a Port Collection

    private ChannelUnitPortMap GetPorts()
    {
      if (ports != null) return ports;
      return ports = CreatePorts();
    }

    private ChannelUnitPortMap CreatePorts()
    {
      var ports = new ChannelUnitPortMap();
      var units = GetMap().GetChannelUnits();
      foreach (var unit in units)
      {
        // Each unit gets the port of the first type it matches in this chain, and units matching
        // none get a plain ChannelUnitPort. If one unit type derives from another, the derived
        // type's test must stay earlier to get its own port.
        if (unit is HrSmu)        ports.Add(new SmuPort(unit as HrSmu));
        else
        if (unit is MpSmu)        ports.Add(new SmuPort(unit as MpSmu));
        else
        if (unit is HpSmu)        ports.Add(new SmuPort(unit as HpSmu));
        else
        if (unit is HvSpgu)       ports.Add(new SpguPort(unit as HvSpgu));
        else
        if (unit is VmuSmu)       ports.Add(new VmuSmuPort(unit as VmuSmu));
        else
        if (unit is GnduSmu)      ports.Add(new GnduSmuPort(unit as GnduSmu));
        else
                                  ports.Add(new ChannelUnitPort(unit));
      }
      return ports;
    }

    private void ClearPorts()
    {
      this.ports = null;
    }

    #endregion

    #region Create a Map

    private void Collect(UntQR [] untQRs)
    {
      IChannelUnitCollectable [] concretes = EnumerateConcretes();
      ModuleSlot [] moduleSlots = ModuleSlot.Enumerate();

      // Reply i is paired with module slot i, and the loop stops at the shorter of the two arrays.
      // For example, nine replies against six module slots collect only the first six.
      for (int slot = 0; slot < untQRs.Length && slot < moduleSlots.Length; slot++)
      {
        Channel [] channels = Channel.FromSlot(moduleSlots[slot]);
        foreach (Channel channel in channels)
        {
          foreach (IChannelUnitCollectable collectable in concretes)
          {
            // The break stops at the first collection that accepts the channel, so each channel is
            // added at most once.
            if (collectable.Collect(channel, untQRs[slot])) break;
          }
        }
      }
    }

    private ResourceMap GetMap()
    {
      if (map != null) return map;
      return map = CreateMap();
    }

    private void ClearMap()
    {
      this.map = null;
    }

    private ResourceMap CreateMap()
    {
      // The masked slots are copied out of the ArrayList into a Slot array, so the map can leave
      // them out.
      return new ResourceMap(hpSmus, mpSmus, hrSmus, vsus, vmus, gndus, hvSpgus, (Slot[])slotMask.ToArray(typeof(Slot)));
    }

    private ResourceMap GetMasklessMap()
    {
      if (masklessMap != null) return masklessMap;
      return masklessMap = CreateMasklessMap();
    }

    private void ClearMasklessMap()
    {
      this.masklessMap = null;
    }
        
    private ResourceMap CreateMasklessMap()
    {
      // Uses the same collections with an empty mask, so this map ignores masking.
      return new ResourceMap(hpSmus, mpSmus, hrSmus, vsus, vmus, gndus, hvSpgus, new Slot[0]);
    }

    #endregion
        
    #region Mockup Configuration Creators

    private static UntQR [] GetUntQRs(IControlUnitIO cuio)
    {
      // Writes a unit query, then parses the reply read back into one entry per slot.
      cuio.Write(new UntQ());
      return UntQR.Parse(cuio.ReadSsvAsStringArray());
    }

    /// <summary>
    /// Builds a configuration from a fixed list of nine slot entries without querying an
    /// instrument. The three mock-ups that follow take the same steps with a different main frame
    /// and list.
    /// </summary>
    public static UnitConfiguration CreateAg4155CMockUp(IControlUnitIO cuio)
    {
      var slotConfiguration = 
        new string [] {"GNDU,0", "MPSMU,1", "MPSMU,1", "MPSMU,1", "MPSMU,1", "0,0", "0,0", "VSUVMUHR,0", "PGU,0"};
      var configuration = new UnitConfiguration(new Ag4155CMainFrame());
      configuration.SetSlotConfiguration(slotConfiguration);
      return configuration;
    }

    public static UnitConfiguration CreateAg4156CMockUp(IControlUnitIO cuio)
    {
      var slotConfiguration = 
        new string [] {"GNDU,0", "HRSMU,1", "HRSMU,1", "HRSMU,1", "HRSMU,1", "0,0", "0,0", "VSUVMUHR,0", "PGU,0"};
      var configuration = new UnitConfiguration(new Ag4156CMainFrame());
      configuration.SetSlotConfiguration(slotConfiguration);
      return configuration;
    }

    public static UnitConfiguration CreateAg4155BMockUp(IControlUnitIO cuio)
    {
      var slotConfiguration = 
        new string [] {"GNDU,0", "MPSMU,1", "MPSMU,1", "MPSMU,1", "MPSMU,1", "0,0", "0,0", "VSUVMU,0", "PGU,0"};
      var configuration = new UnitConfiguration(new Ag4155BMainFrame());
      configuration.SetSlotConfiguration(slotConfiguration);
      return configuration;
    }

    public static UnitConfiguration CreateAg4156BMockUp(IControlUnitIO cuio)
    {
      var slotConfiguration = 
        new string [] {"GNDU,0", "HRSMU,1", "HRSMU,1", "HRSMU,1", "HRSMU,1", "0,0", "0,0", "VSUVMU,0", "PGU,0"};
      var configuration = new UnitConfiguration(new Ag4156BMainFrame());
      configuration.SetSlotConfiguration(slotConfiguration);
      return configuration;
    }

    #endregion
        
    /// <summary>
    /// Parsed slot replies in slot order; null until a configuration has been read or set.
    /// </summary>
    private UntQR [] slots;
    private MainFrame mainFrame;
    private HpSmuCollection hpSmus;
    private MpSmuCollection mpSmus;
    private HrSmuCollection hrSmus;
    private VsuSmuCollection vsus;
    private VmuSmuCollection vmus;
    private GnduSmuCollection gndus;
    private HvSpguCollection hvSpgus;
    /// <summary>
    /// Slots that Map and Ports leave out; Mask keeps each slot in it at most once.
    /// </summary>
    private ArrayList slotMask;
    /// <summary>
    /// Lazy caches: null means the value is rebuilt on its next read.
    /// </summary>
    private ResourceMap map;
    private ResourceMap masklessMap;
    private ChannelUnitPortMap ports;
  }
}
