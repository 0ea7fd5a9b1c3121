/*
 * Holds the bias settings of one pulse-generator channel: a base voltage, a peak voltage, and
 * sampling and simultaneous flags. At construction it gets its channel unit by calling SecureSpgu
 * with the descriptor, and it exposes that unit to the base class through the GetSpgu and SetSpgu
 * overrides. Base and Peak hand out and store copies, so callers never share the stored values.
 * SetUp turns the settings into a voltage-source command on the context's control unit queue, but
 * only when the setup is not simultaneous.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
  using ISpguVPulseBiasSetup = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.ISpguVPulseBiasSetup;
  using ChannelDataGenerator = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ChannelDataGenerator;
  using SpguDescriptor = Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface.SpguDescriptor;

  public class SpguVPulseBiasSetup: SpguBiasSetup, ISpguVPulseBiasSetup
  {
    /// <summary>
    /// The parameterless form builds a setup on a null context and a virtual descriptor, so it
    /// needs no instrument.
    /// </summary>
    public SpguVPulseBiasSetup(): this(new NullSetupContext(), SpguDescriptor.CreateVirtual())
    {
    }

    public SpguVPulseBiasSetup(ISetupContext context, SpguDescriptor spguDscr): base(context, spguDscr)
    {
      this.spgu = SecureSpgu(spguDscr);
      this.sampling = false;
      this.simultaneous = false;
      this.pulseBase = new QualifiedDouble(0.0);
      this.pulsePeak = new QualifiedDouble(0.0);
    }

    /// <summary>
    /// Copy constructor used by Clone. The channel unit reference is shared, while the base and
    /// peak values are cloned so the copy can be edited on its own.
    /// </summary>
    protected SpguVPulseBiasSetup(SpguVPulseBiasSetup x): base(x)
    {
      this.spgu = x.spgu;
      this.sampling = x.sampling;
      this.simultaneous = x.simultaneous;
      this.pulseBase = (IQualifiedDouble)x.pulseBase.Clone();
      this.pulsePeak = (IQualifiedDouble)x.pulsePeak.Clone();
    }

    public override bool Sampling 
    {
      get { return this.sampling; }
      set { this.sampling = value; }
    }

    public override bool Simultaneous 
    {
      get { return this.simultaneous; }
      set { this.simultaneous = value; }
    }

    public override string DatumName 
    {
      // DatumName and VName both return the descriptor's VName, so they always agree.
      get { return GetSpguDscr().VName; }
    }
        
    public override string VName 
    {
      get { return GetSpguDscr().VName; }
    }
        
    public IQualifiedDouble Base 
    {
      get { return (IQualifiedDouble)pulseBase.Clone(); }
      // Assigning null resets the value to zero instead of storing null, so the getters and SetUp
      // can call Clone and Value without a null check.
      set { pulseBase = value == null? new QualifiedDouble(0.0): (IQualifiedDouble)value.Clone(); }
    }
        
    public IQualifiedDouble Peak 
    {
      get { return (IQualifiedDouble)pulsePeak.Clone(); }
      set { pulsePeak = value == null? new QualifiedDouble(0.0): (IQualifiedDouble)value.Clone(); }
    }

    public override object Clone()
    {
      return new SpguVPulseBiasSetup(this);
    }
    
    public override void CollectData(DatumDescriptorSet collection)
    {
      Throw.ForNull(collection);
    }
        
    public override ChannelDataGenerator SelectDatum(DatumDescriptorSet selection)
    {
      Throw.ForNull(selection);
      return null;
    }
        
    public override void Inspect()
    {
    }

    public override void SetUp()
    {
      // With simultaneous set, nothing is queued here. Otherwise the command sources the base
      // value with automatic voltage ranging.
      if (!simultaneous)
      {
        var dv = new Dv();
        dv.Channel = GetSpgu().Channel;
        dv.Ranging = SmuVsRanging.VsAuto;
        dv.Source = pulseBase.Value;
        Context.Cuio.Enqueue(dv);
      }
    }

    protected override Spgu GetSpgu()
    {
      return spgu;
    }

    protected override void SetSpgu(Spgu spgu)
    {
      this.spgu = spgu;
    }

    private DatumDescriptor CreateVPulseDatum()
    {
      var range = new QualifiedDoubleRange();
      range.MinValue.Value = -40;
      range.MaxValue.Value =  40;
      return new DatumDescriptor(DatumName, null, PhysicalUnit.Voltage, range);
    }

    private Spgu spgu;
    private bool sampling;
    private bool simultaneous;
    private IQualifiedDouble pulseBase;
    private IQualifiedDouble pulsePeak;
  }
}
