/*
 * Configures sweep monitoring across several channel units and builds the reader that decodes the
 * returned six-byte binary data. The type of the measurement-mode object in mm encodes the sweep
 * mode: Mm2 for staircase, Mm4 for pulsed, Mm5 for pulse-biased. SelectData enables the units
 * whose decoders match the selection and turns time stamping on or off. SetUp presets the
 * sequence, fills mm with the monitored channels, sets up each unit, and writes mm, the data
 * format and the time stamp commands.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    public class IvSweepMonitorSetup : MultiChannelMonitorSetup, IIvSweepMonitorSetup
    {
        public enum Modes
        {
            Staircase,
			Pulsed,
			PulseBiased
        };
        

        /// <summary>
        /// Because SetMode replaces mm with a fresh instance, any channels assigned earlier are
        /// lost until SetUp presets it again.
        /// </summary>
        private Mm mm;
        /// <summary>
        /// Time stamp command; SelectData sets its TimeStamp switch and SetupTimeStamp writes it.
        /// </summary>
        private Tsc tsc;
        /// <summary>
        /// Name of the time stamp datum; an empty name means no time stamp datum is offered.
        /// </summary>
        private string timeStampName;

        
        public IvSweepMonitorSetup() : this(new NullSetupContext())
        {}
        
        
        public IvSweepMonitorSetup(ISetupContext context) : this(context, new MonitorSetupSequence())
        {}


        protected IvSweepMonitorSetup(ISetupContext context, MonitorSetupSequence sequence) : base(context, sequence)
        {
            // A new setup starts in staircase mode with no time stamp name.
            mm = new Mm2();
            tsc = new Tsc();
            timeStampName = String.Empty;
        }


        protected IvSweepMonitorSetup(IvSweepMonitorSetup x) : base(x)
        {
            mm = (Mm) x.mm.Clone();
            tsc = (Tsc) x.tsc.Clone();
            timeStampName = x.timeStampName;
        }


        IMonitorSetupSequence IMultiChannelSmuMonitorSetup.Sequence
        {
            get
            {
                return Sequence;
            }
        }
        

        public Modes Mode
        {
            get
            {
                return GetMode();
            }
            set
            {
                SetMode(value);
            }
        }
        

        public string TimeStampName
        {
            get
            {
                return timeStampName;
            }
            set
            {
                // Trims the value, and null or all-blank input stores an empty string; for
                // example, "  T1 " becomes "T1".
                timeStampName = ((value != null) && ((value = value.Trim()).Length > 0)) ? value : String.Empty;
            }
        }
        


        public override object Clone()
        {
            return new IvSweepMonitorSetup(this);
        }


        /// <summary>
        /// Adds the time stamp descriptor only when a name is set, and throws
        /// DuplicateDataNameException if an equal descriptor is already in the collection.
        /// </summary>
        public void CollectTimeStampData(DatumDescriptorSet collection)
        {
            Throw.ForNull(collection);

            if (timeStampName.Length > 0)
            {
                DatumDescriptor dscr = CreateTimeStamp();
                
                if (collection.IndexOf(dscr) >= 0)
                {
                    throw new DuplicateDataNameException(dscr.Name);
                }


                collection.Add(dscr);
            }
        }


        /// <summary>
        /// Walks the sequence in order, disabling each unit whose SelectDatum returns no decoder
        /// and collecting the decoders of the rest in sequence order.
        /// </summary>
        public override IChannelDataReader SelectData(DatumDescriptorSet selection)
        {
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            DatumDescriptor tsDscr = timeStampName.Length > 0 ? CreateTimeStamp() : null;

            // Time stamping is switched on only if a name is set and the selection contains its
            // descriptor.
            tsc.TimeStamp = (selection.IndexOf(tsDscr) < 0) ? Switch.Off : Switch.On;
            

            for (Int32 i = 0; i < sequence.Count; i++)
            {
                ChannelDataDecoder decoder = sequence[i].SelectDatum(selection);


                if (decoder == null)
                {
                    sequence[i].Enabled = false;
                    continue;
                }
        

                // With time stamping on and a capable mainframe, each enabled unit is preceded by
                // one extra decoder: the time stamp decoder before the first and a
                // NullChannelDataDecoder before each later one. For example, units A, B and C with
                // B not selected give TS, A, Null, C.
                if (tsc.TimeStamp == Switch.On && Context.Configuration.MainFrame.TimeStampCapable)
                {
                    if (tsDscr != null)
                    {
                        try
                        {
                            list.Add(new SweepTimeStampDecoder(tsDscr));
                        }
                        catch(ArgumentException)
                        {
                            throw new DuplicateDataNameException(tsDscr.Name);
                        }

                        // Clearing tsDscr sends every later unit to the placeholder branch.
                        tsDscr = null;
                    }
                    else
                    {
                        list.Add(new NullChannelDataDecoder());
                    }
                }

                sequence[i].Enabled = true;
                    
                try
                {
                    list.Add(decoder);
                }
                catch(ArgumentException)
                {
                    throw new DuplicateDataNameException(decoder.DatumDscr.Name);
                }
            }
            
            return new DataFmtXBin6BReader(
                Context.Cuio, Context.Cuio, (ChannelDataDecoder[])
                list.ToArray(typeof(ChannelDataDecoder)));
        }


        /// <summary>
        /// PresetMm throws before any command is written if the monitored channel count does not
        /// suit the mode. The mm, format and time stamp commands are written only after all unit
        /// setups.
        /// </summary>
        public override void SetUp()
        {
            Preset();
            
            ChannelCollection monitored = sequence.GetMonitoredChannels();
            PresetMm(monitored);


            for (Int32 i = 0; i < sequence.Count; i++)
            {
                ChannelUnitMonitorSetup unitSetup = sequence[i];
                
                
                // SMU IV setups are set up whether or not they are enabled, using the pulsed
                // variant in pulsed and pulse-biased modes; other units are set up only when
                // enabled.
                SmuIvMonitorSetup smuIvSetup = unitSetup as SmuIvMonitorSetup;
                if (smuIvSetup != null)
                {
                    switch (GetMode())
                    {
                    case Modes.Pulsed:
                    case Modes.PulseBiased:
                        smuIvSetup.SetUpForPulsed();
                        break;
                    default: 
                        smuIvSetup.SetUp();
                        break;
                    }
                    continue;
                }
                
                
                if (unitSetup.Enabled)
                {
                    unitSetup.SetUp();
                }
            }

            Context.Cuio.Write(mm);
            // The format command comes from the same reader class that SelectData returns.
            Context.Cuio.Write(DataFmtXBin6BReader.GetFmt());
            
            SetupTimeStamp();
        }



        /// <summary>
        /// Only staircase mode changes ranging: each SMU IV setup whose effective monitor is
        /// IMonitor adjusts its ranging from table, while the pulsed modes leave every setup
        /// untouched.
        /// </summary>
        public void FixUpImRanging(CurrentComplianceTable table)
        {
            for (Int32 i = 0; i < sequence.Count; i++)
            {
                SmuIvMonitorSetup setup = sequence[i] as SmuIvMonitorSetup;
                
                
                if (setup != null)
                {
                    switch (GetMode())
                    {
                    case Modes.Pulsed:
                        break;

                    case Modes.PulseBiased:
                        break;
                            
                    default: 
                        if (setup.Effective == SmuIvMonitorSetup.SetupSwitch.IMonitor)
                        {
                            setup.IMonitor.FixUpImRanging(table);
                        }

                        break;
                    }

                }
            }
        }



        #region Object model
        /// <summary>
        /// Time stamp commands are sent only to a time-stamp-capable mainframe, the same check
        /// SelectData applies.
        /// </summary>
        private void SetupTimeStamp()
        {
            if (Context.Configuration.MainFrame.TimeStampCapable)
            {
                Context.Cuio.Write(tsc);
                Context.Cuio.Write(new Tsr());
            }
        }
                
        

        /// <summary>
        /// Dispatches on the runtime type of mm. Staircase needs at least one monitored channel and
        /// the pulsed modes need exactly one; otherwise a mode-specific exception is thrown.
        /// </summary>
        private void PresetMm(ChannelCollection monitored)
        {
            if (mm is Mm2)
            {
                PresetMm2(mm as Mm2, monitored);
            }
            else if (mm is Mm4)
            {
                PresetMm4(mm as Mm4, monitored);
            }
            else if (mm is Mm5)
            {
                PresetMm5(mm as Mm5, monitored);
            }
            else
            {
                throw new InvalidOperationException();
            }
        }


        /// <summary>
        /// The mode is derived from the type of mm, so Mode and SetMode stay consistent without a
        /// separate field.
        /// </summary>
        private Modes GetMode()
        {
            if (mm is Mm2)
            {
                return Modes.Staircase;
            }
            else if (mm is Mm4)
            {
                return Modes.Pulsed;
            }
            else if (mm is Mm5)
            {
                return Modes.PulseBiased;
            }
            else
            {
                throw new InvalidOperationException();
            }
        }


        private void SetMode(Modes mode)
        {
            switch (mode)
            {
            case Modes.Staircase:
                mm = new Mm2();
                break;
            
            case Modes.Pulsed:
                mm = new Mm4();
                break;
            
            case Modes.PulseBiased:
                mm = new Mm5();
                break;
            
            default:
                throw new ArgumentException();
            }
        }


        /// <summary>
        /// Built anew on each call from the current name; callers find it in descriptor sets
        /// through IndexOf.
        /// </summary>
        private DatumDescriptor CreateTimeStamp()
        {
            return SweepTimeStampDecoder.CreateDatum(timeStampName, 0.0, 1.0);
        }


        private static void PresetMm2(Mm2 mm2, ChannelCollection monitored)
        {
            if (monitored.Count == 0)
            {
                throw new IvStaircaseSweepMonitoringException();
            }

            mm2.Channels = monitored;
        }


        private static void PresetMm4(Mm4 mm4, ChannelCollection monitored)
        {
            if(monitored.Count != 1)
            {
                throw new IvPulseSweepMonitoringException();
            }

            mm4.Channel = monitored[0];
        }


        private static void  PresetMm5(Mm5 mm5, ChannelCollection monitored)
        {
            if(monitored.Count != 1)
            {
                throw new IvPulseBiasedSweepMonitoringException();
            }

            mm5.Channel = monitored[0];
        }
        #endregion
    }
}
