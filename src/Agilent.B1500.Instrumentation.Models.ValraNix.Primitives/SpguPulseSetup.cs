/*
 * Describes a pulse generator's pulse configuration, along with the sequence that holds such
 * setups. SpguPulseSetup owns one primary SpguPulseSourceSetup that shares its descriptor.
 * Changing SpguDscr updates both and re-resolves the Spgu unit, which is otherwise resolved lazily
 * and cached. Preset and the SetUp overloads first refresh or inspect that state and then delegate
 * to the primary source. SpguPulseSetupSequence builds setups by descriptor through an overridable
 * Create and finds them by descriptor equality.
 */
using System;

using ISpguDescriptor = Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface.ISpguDescriptor;
using SpguDescriptor = Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface.SpguDescriptor;
using IDescriptor = Agilent.B1500.DataModels.IDescriptor;
using Descriptor = Agilent.B1500.DataModels.Descriptor;
using IDescriptorSet = Agilent.B1500.DataModels.IDescriptorSet;
using DescriptorSet = Agilent.B1500.DataModels.DescriptorSet;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
    {
    /// <summary>Concrete setup class of SpguPulse.
    /// </summary>
    public class SpguPulseSetup : Setup, ISpguPulseSetup
    {
        #region Instance Constructors/Destructor
        public SpguPulseSetup() :
            this(
            new NullSetupContext(),
            SpguDescriptor.CreateVirtual())
        {}

        public SpguPulseSetup(ISetupContext context, SpguDescriptor spguDscr) : 
			base(context)
        {
            this.spguDscr = Verify.NotNull(spguDscr);
            // The unit is left unresolved here; GetSpgu or Preset looks it up when it is first
            // needed.
            spgu = null;

            primary = new SpguPulseSourceSetup(context, spguDscr);
        }

        /// <summary>
        /// Lets a subclass supply its own primary source. The source is rebound to this descriptor
        /// and preset against the context, so it need not be configured beforehand.
        /// </summary>
        protected SpguPulseSetup(
            ISetupContext context,
            SpguDescriptor spguDscr,
            SpguPulseSourceSetup primary) :
            base(context)
        {
			Throw.ForNullArgs(primary);

            this.spguDscr = Verify.NotNull(spguDscr);
            spgu = null;

            this.primary = primary;
			this.primary.SpguDscr = spguDscr;
            this.primary.Preset(context);
		}

        /// <summary>Cloning constructor.
        /// </summary>
        /// <param name="x">Setup object for cloning.</param>
        public SpguPulseSetup(SpguPulseSetup x) : 
            base(x)
        {
            spguDscr = x.spguDscr.Clone();
            // The resolved unit reference is shared with the source, while the descriptor and the
            // primary source are taken from their own Clone methods.
            spgu = x.spgu;
			primary = (SpguPulseSourceSetup)x.primary.Clone();
        }
        #endregion Instance Constructors/Destructor


        #region Property

        IResourceDescriptor 
        ISpguPulseSetup.SpguDscr 
        { 
            get { return spguDscr; } 
        } 

        public SpguDescriptor SpguDscr
        {
            get { return spguDscr; }
            // Setting a descriptor resolves the unit at once and passes the descriptor to the
            // primary source, so all three stay in step.
            set { spgu = SecureSpgu(spguDscr = Verify.NotNull(value));
                primary.SpguDscr = spguDscr;}
        }

        public string VName
        {
            get { return spguDscr.VName; }
        }

        public
        Spgu
        Spgu { get { return GetSpgu(); } }

        public virtual IDescriptor PulseType
        {
            get { return GetEffectivePulseType(); }
            // A null pulse type falls back to two-level; any type not in the set throws
            // SpguPulseTypeOutOfOptionsException.
            set { SetEffectivePulseType(value ?? SpguPulseType.TwoLevel); }
        }
        public IDescriptorSet PulseTypes
        {
            get { return SpguPulseType.Set; }
        }

        ISpguPulseSourceSetup
        ISpguPulseSetup.Primary
        { 
            get { return primary; } 
        } 

        public
        SpguPulseSourceSetup
        Primary 
        { 
            get { return primary; } 
        } 
        
        ISpguPulseSourceSetup
        ISpguPulseSetup.Secondary
        { 
            // There is no secondary source or pulse switch here, so these interface members return
            // null.
            get { return null; } 
        } 

        ISpguPulseSwitchSetup
        ISpguPulseSetup.PulseSwitch
        { 
            get { return null; } 
        } 

        #endregion Property


        #region Method

        public override void Preset(ISetupContext context)
        {
            base.Preset(context);
            // The base preset runs first, then the private Preset re-resolves the unit and presets
            // the primary source with Context.
            Preset();
        }

        public override object Clone()
        {
            return new SpguPulseSetup(this);
        }

        /// <summary>
        /// Inspects the primary source and returns this setup so that calls can be chained.
        /// </summary>
        public SpguPulseSetup Inspect()
        {
            primary.Inspect();
            return this;
        }

        /// <summary>
        /// The parameterless SetUp does nothing; setup work goes through the overloads that take a
        /// period and a pulse count.
        /// </summary>
        public override void SetUp()
        {
        }

        public void SetUp
        (IQualifiedDouble period, int pulseCount)
        {
            // Inspection runs before the primary source is set up with the same period and pulse
            // count.
            Inspect();
            primary.SetUp(period, pulseCount);
        }

        public void SetUpForSampling
        (IQualifiedDouble period, int pulseCount)
        {
            Inspect();
            primary.SetUpForSampling(period, pulseCount);

            /* Don't do anything more. (Because the this setup objects has no auxiliary
             * settings affecting sampling measurement.) */
        }

        #endregion Method

        #region class PulseType
        /// <summary>
        /// Holds the pulse types this setup accepts; the static constructor fills the set with a
        /// single two-level descriptor.
        /// </summary>
        public class SpguPulseType
        {
            static SpguPulseType()
            {
                var set = new DescriptorSet();
                set.Add(TwoLevel = new Descriptor("2-Level Pulse"));

                Set = set;
            }

            public static readonly IDescriptor TwoLevel;
            public static readonly IDescriptorSet Set;

            // Finds the descriptor in the set whose text equals the given argument.
            public static IDescriptor FindInSet(string value)
            {
                // Compares by display text, so the two-level name returns the shared TwoLevel
                // instance, and text with no match gives null.
                for(int i = 0; i < Set.Count; i++)
                {
                    if(Set[i].ToString().Equals(value))
                    {
                        return Set[i];
                    }
                }

                return null;
            }

            public static IDescriptor FindInSet(IDescriptor value)
            {
                for(int i=0; i<Set.Count; i++)
                {
                    // Matches by ToString text rather than by reference, so an equal-looking
                    // descriptor from elsewhere maps to the instance held in Set.
                    if(Set[i].ToString().Equals(value.ToString())) 
                    {
                        return Set[i];
                    }
                }

                return null;
            }
        }
        #endregion class PulseType


        private
        Spgu
        GetSpgu()
        {
            // Caches the unit after the first lookup; the SpguDscr setter and Preset overwrite the
            // cache.
            if(spgu != null)
            {
                return spgu;
            }

            return spgu = SecureSpgu(spguDscr);
        }

        private
        void 
        Preset()
        {
            spgu = SecureSpgu(spguDscr);
            primary.Preset(Context);
        }

        private
        IDescriptor 
        GetEffectivePulseType()
        {
            // Returns two-level whatever was last assigned, since it is the only type the set
            // holds.
            return SpguPulseType.TwoLevel;
        }
        private
        void 
        SetEffectivePulseType(IDescriptor value)
        {
            var found = SpguPulseType.FindInSet(value);
            if(found == null)
            {
            throw new SpguPulseTypeOutOfOptionsException(
                value, SpguPulseType.Set, VName);
            }

            // Two-level is the only member of the set, so a found type enables the primary source
            // and returns.
            if(found.Equals(SpguPulseType.TwoLevel))
            {
                primary.Enabled = true;
                return;
            }
            
            throw new InvalidOperationException();
        }

        private SpguDescriptor spguDscr;
        private Spgu spgu;

        /// <summary>Specifies the settings of the primary pulse generator.
        /// </summary>
        private SpguPulseSourceSetup primary;
    }

    public class SpguPulseSetupSequence :
        SetupSequence, ISpguPulseSetupSequence
    {
        public SpguPulseSetupSequence()
        {
        }

        public SpguPulseSetupSequence(SpguPulseSetup[] setups) :
            base(setups)
        {
        }

        protected SpguPulseSetupSequence(SpguPulseSetupSequence x) : base(x)
        {
        }

        #region Properties

        ISpguPulseSetup
        ISpguPulseSetupSequence.this[int index]
        { 
            get { return this[index]; }
        } 

        public new SpguPulseSetup this[int index]
        { 
            get { return (SpguPulseSetup)base[index]; }
        } 

        #endregion Properties


        #region Accessor

        public override object Clone()
        {
            return new SpguPulseSetupSequence(this);
        }

        public int IndexOf(ISpguPulseSetup setup)
        {
            return base.IndexOf(setup as Setup);
        }
            
        public int IndexOf(ISpguDescriptor spguDscr)
        {
            // Searches with ResourceEquality, which matches setups by descriptor rather than by
            // reference.
            return base.IndexOf(new ResourceEquality(spguDscr));
        }

        public SpguPulseSetup
        Insert(int index, ISpguDescriptor spguDscr)
        {
            Throw.ForNull(spguDscr);

            // Only the concrete SpguDescriptor can build a setup; other implementations of the
            // interface throw ArgumentException.
            var dscr = spguDscr as SpguDescriptor;

            if(dscr == null)
            {
                throw new ArgumentException();
            }

            var setup = Create(Context, dscr);

            base.Insert(index, setup);
            return setup;
        }

        public SpguPulseSetup
        Add(ISpguDescriptor spguDscr)
        {
            Throw.ForNull(spguDscr);

            var dscr = spguDscr as SpguDescriptor;

            if(dscr == null)
            {
                throw new ArgumentException();
            }

            var setup = Create(Context, dscr);

            base.Add(setup);
            return setup;
        }

        public int Move(ISpguPulseSetup setup, int step)
        {
            // An argument that is not a Setup reaches the base as null through the as-cast.
            return base.Move(setup as Setup, step);
        }
        
        public void Remove(ISpguPulseSetup setup)
        {
            base.Remove(setup as Setup);
        }

        public SpguPulseSetup[] ToArray()
        {
            // The base builds an array of the given element type, which is then cast to the typed
            // array.
            return (SpguPulseSetup[])ToArray(typeof(SpguPulseSetup));
        }

        protected virtual
        SpguPulseSetup
        Create(ISetupContext context, SpguDescriptor spguDscr)
        {
            return new SpguPulseSetup(context, spguDscr);
        }

        #endregion Accessor


        #region SetupSequence.IPredicate : ResourceEquality

        public class ResourceEquality : IPredicate
        {
            private readonly ISpguDescriptor key;

            public ResourceEquality(ISpguDescriptor key)
	        {
				this.key = key;
	        }

			/// <summary>
			/// Only SpguPulseSetup items whose descriptor equals the key match.
			/// </summary>
			public bool Test(Setup x)
			{
				var s = x as SpguPulseSetup;
				return s != null && s.SpguDscr.Equals(key);
			}
		}

        #endregion SetupSequence.IPredicate : ResourceEquality
    }
}
