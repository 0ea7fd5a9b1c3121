/*
 * Defines the three averaging setups of a high-speed ADC (auto, manual and PLC) as stub objects
 * that hold no instrument state. A shared base fixes Coeff, Unit and CoeffValue to constant
 * values, and its SetUp sends nothing. Each subclass differs only in the Mode descriptor it
 * reports, which it takes from the AveragingMode registry, and in cloning itself through its own
 * copy constructor. The parameterless constructors bind to a NullSetupContext.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    public abstract class HsAdcAveragingSetupStub : Setup, IHsAdcAveragingSetup
    {
        /// <summary>
        /// Registry of the mode descriptors; each is created once in the static constructor, so
        /// every stub of a kind reports the same descriptor object.
        /// </summary>
        public class AveragingMode
        {
            public static readonly IDescriptor Auto;
            public static readonly IDescriptor Manual;
            public static readonly IDescriptor Plc;
            public static readonly IDescriptorSet Set;


            static AveragingMode()
            {
                // Filled in the order Auto, Manual, Plc, which is also the order FindInSet
                // searches.
                DescriptorSet set = new DescriptorSet();
                
                set.Add(Auto = new Descriptor("AUTO"));
                set.Add(Manual = new Descriptor("MANUAL"));
                set.Add(Plc = new Descriptor("PLC"));
                Set = set;
            }


            /// <summary>
            /// Linear search that compares each member's ToString() with value; it returns null
            /// when nothing matches, so callers must check the result.
            /// </summary>
            public static IDescriptor FindInSet(string value)
            {
                for (Int32 i = 0; i < Set.Count; i++)
                {
                    if (Set[i].ToString() == value)
                    {
                        return Set[i];
                    }
                }

                return null;
            }
        }


        public abstract IDescriptor Mode
        {
            get;
        }
        

        
        
        protected HsAdcAveragingSetupStub(ISetupContext context) : base(context)
        {}


        protected HsAdcAveragingSetupStub(HsAdcAveragingSetupStub x) : base(x)
        {}


        /// <summary>
        /// Reads as NaN with an invalid validity qualifier whatever is assigned, because the setter
        /// stores nothing.
        /// </summary>
        public virtual IQualifiedDouble Coeff
        {
            get
            {
                return new IntegralQualifiedDouble(Double.NaN, new InvalidValidityQualifier());
            }


            set
            {}
        }
        

        public virtual string Unit
        {
            get
            {
                return String.Empty;
            }
        }
        

        /// <summary>
        /// Always reads 1, and assignments are discarded.
        /// </summary>
        public int CoeffValue
        {
            get
            {
                return 1;
            }


            set
            {}
        }
        
        
        
        /// <summary>
        /// Sends nothing, since these stubs carry no settings to apply.
        /// </summary>
        public override void SetUp()
        {}
    }


    public class HsAdcAutoAveragingSetupStub : HsAdcAveragingSetupStub, IHsAdcAutoAveragingSetup
    {
        public HsAdcAutoAveragingSetupStub() : this(new NullSetupContext())
        {}


        public HsAdcAutoAveragingSetupStub(ISetupContext context) : base(context)
        {}


        protected HsAdcAutoAveragingSetupStub(HsAdcAutoAveragingSetupStub x) : base(x)
        {}


        /// <summary>
        /// Fixed to the shared Auto descriptor, which is also the fallback when HsAdcSetupStub
        /// selects averaging by descriptor.
        /// </summary>
        public override IDescriptor Mode
        {
            get
            {
                return AveragingMode.Auto;
            }
        }
        


        /// <summary>
        /// Copies through the protected copy constructor so the clone keeps its concrete type.
        /// </summary>
        public override object Clone()
        {
            return new HsAdcAutoAveragingSetupStub(this);
        }
    }


    public class HsAdcManualAveragingSetupStub : HsAdcAveragingSetupStub, IHsAdcManualAveragingSetup
    {
        public HsAdcManualAveragingSetupStub() : this(new NullSetupContext())
        {}


        public HsAdcManualAveragingSetupStub(ISetupContext context) : base(context)
        {}


        protected HsAdcManualAveragingSetupStub(HsAdcManualAveragingSetupStub x) : base(x)
        {}


        /// <summary>
        /// Fixed to the shared Manual descriptor; HsAdcSetupStub compares assigned modes against
        /// this value.
        /// </summary>
        public override IDescriptor Mode
        {
            get
            {
                return AveragingMode.Manual;
            }
        }
        


        public override object Clone()
        {
            return new HsAdcManualAveragingSetupStub(this);
        }
    }


    public class HsAdcPlcAveragingSetupStub : HsAdcAveragingSetupStub, IHsAdcPlcAveragingSetup
    {
        public HsAdcPlcAveragingSetupStub() : this(new NullSetupContext())
        {}


        public HsAdcPlcAveragingSetupStub(ISetupContext context) : base(context)
        {}


        protected HsAdcPlcAveragingSetupStub(HsAdcPlcAveragingSetupStub x) : base(x)
        {}


        /// <summary>
        /// Fixed to the shared Plc descriptor; HsAdcSetupStub compares assigned modes against this
        /// value after Manual.
        /// </summary>
        public override IDescriptor Mode
        {
            get
            {
                return AveragingMode.Plc;
            }
        }
        


        public override object Clone()
        {
            return new HsAdcPlcAveragingSetupStub(this);
        }
    }
}
