/*
 * Models a high-speed ADC setup that owns one auto, one manual and one PLC averaging stub and
 * records which of them is in effect. The choice is held in a SetupSwitch field that starts as
 * Auto. It is changed directly through Effective, by assigning one of the owned stub instances to
 * Averaging, or by assigning a mode descriptor to Mode. Averaging reads back the stub the field
 * selects. Cloning copies all three stubs and the current selection, so a clone's Averaging refers
 * to its own copies.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    public class HsAdcSetupStub : Setup, IHsAdcSetup
    {
        public enum SetupSwitch
        {Auto, Manual, Plc};
        
        
        /// <summary>
        /// The three owned stubs are set only in constructors, and SetEffectiveAveraging recognises
        /// them by reference.
        /// </summary>
        private HsAdcAutoAveragingSetupStub auto;
        private HsAdcManualAveragingSetupStub manual;
        private HsAdcPlcAveragingSetupStub plc;
        private SetupSwitch effective;
        
        
        public HsAdcSetupStub() : this(new NullSetupContext())
        {}
        
        
        public HsAdcSetupStub(ISetupContext context) : base(context)
        {
            // All three stubs share the setup context given to this object.
            auto = new HsAdcAutoAveragingSetupStub(context);
            manual = new HsAdcManualAveragingSetupStub(context);
            plc = new HsAdcPlcAveragingSetupStub(context);
            effective = SetupSwitch.Auto;
        }


        protected HsAdcSetupStub(ISetupContext context, HsAdcAutoAveragingSetupStub auto, HsAdcManualAveragingSetupStub manual, HsAdcPlcAveragingSetupStub plc) : base(context)
        {
            // Each supplied stub passes through Verify.NotNull before it is stored; selection
            // still starts at Auto.
            this.auto = (HsAdcAutoAveragingSetupStub) Verify.NotNull(auto);
            this.manual = (HsAdcManualAveragingSetupStub) Verify.NotNull(manual);
            this.plc = (HsAdcPlcAveragingSetupStub) Verify.NotNull(plc);
            effective = SetupSwitch.Auto;
        }


        protected HsAdcSetupStub(HsAdcSetupStub x) : base(x)
        {
            // Each stub is cloned, so the reference comparisons in SetEffectiveAveraging match the
            // copy's own stubs rather than the original's.
            auto = (HsAdcAutoAveragingSetupStub) x.auto.Clone();
            manual = (HsAdcManualAveragingSetupStub) x.manual.Clone();
            plc = (HsAdcPlcAveragingSetupStub) x.plc.Clone();
            effective = x.effective;
        }



        #region IHsAdcSetup member
        public virtual IDescriptor Mode
        {
            get
            {
                return new Descriptor(String.Empty);
            }
            set
            {
                SetEffectiveAveraging(value);
            }
        }
        

        public IDescriptorSet Modes
        {
            get
            {
                return new DescriptorSet();
            }
        }
        

        /// <summary>
        /// The setter accepts only one of this object's own three stubs; for example, assigning
        /// Manual switches the effective choice to Manual. A stub from another HsAdcSetupStub, even
        /// of the same kind, throws ArgumentException.
        /// </summary>
        public IHsAdcAveragingSetup Averaging
        {
            get
            {
                return GetEffectiveAveraging();
            }
            set
            {
                SetEffectiveAveraging(value);
            }
        }
        

        /// <summary>
        /// Gives direct access to the selector; a value outside the three enum members makes
        /// Averaging throw InvalidOperationException.
        /// </summary>
        public SetupSwitch Effective
        {
            get
            {
                return effective;
            }
            set
            {
                effective = value;
            }
        }
        

        /// <summary>
        /// The explicit interface members return the same instances as the typed public properties.
        /// </summary>
        IHsAdcAutoAveragingSetup IHsAdcSetup.Auto
        {
            get
            {
                return auto;
            }
        }
        

        public HsAdcAutoAveragingSetupStub Auto
        {
            get
            {
                return auto;
            }
        }
        

        IHsAdcManualAveragingSetup IHsAdcSetup.Manual
        {
            get
            {
                return manual;
            }
        }
        

        public HsAdcManualAveragingSetupStub Manual
        {
            get
            {
                return manual;
            }
        }
        

        IHsAdcPlcAveragingSetup IHsAdcSetup.Plc
        {
            get
            {
                return plc;
            }
        }
        

        public HsAdcPlcAveragingSetupStub Plc
        {
            get
            {
                return plc;
            }
        }
        

        IHsAdcTimeAveragingSetup IHsAdcSetup.Time
        {
            get
            {
                return null;
            }
        }
        #endregion
        

       
        
        #region Functions
        
        public override void SetUp()
        {}


        public override object Clone()
        {
            return new HsAdcSetupStub(this);
        }
        
        #endregion
        
        
        private HsAdcAveragingSetupStub GetEffectiveAveraging()
        {
            switch (effective)
            {
            case SetupSwitch.Auto:
                return auto;

            case SetupSwitch.Manual:
                return manual;

            case SetupSwitch.Plc:
                return plc;

            default:
                throw new InvalidOperationException();
            }
        }
        

        /// <summary>
        /// Compares by identity against the owned stubs; anything else, including null, throws
        /// ArgumentException.
        /// </summary>
        private void SetEffectiveAveraging(IHsAdcAveragingSetup x)
        {
            if (x == auto)
            {
                effective = SetupSwitch.Auto;
            }
            else if (x == manual)
            {
                effective = SetupSwitch.Manual;
            }
            else if (x == plc)
            {
                effective = SetupSwitch.Plc;
            }
            else
            {
                throw new ArgumentException();
            }
        }


        /// <summary>
        /// Matches by descriptor equality against Manual, then Plc; every other descriptor selects
        /// Auto instead of throwing.
        /// </summary>
        private void SetEffectiveAveraging(IDescriptor mode)
        {
            if (manual.Mode.Equals(mode))
            {
                effective = SetupSwitch.Manual;
            }
            else if (plc.Mode.Equals(mode))
            {
                effective = SetupSwitch.Plc;
            }
            else
            {
                effective = SetupSwitch.Auto; 
            }
        }
    }
}
