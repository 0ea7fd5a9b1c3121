/*
 * Builds a lookup from resource descriptors to the instrument channel units in the given
 * collections (SMUs of three kinds, VSUs, VMUs, GNDUs and SPGUs), leaving out every unit whose
 * slot appears in the mask. Each per-kind Init method fills its own descriptor set and unit array
 * and adds descriptor-to-unit pairs to the shared Hashtable. InitDescriptors and InitUnits then
 * join those per-kind results into combined arrays, so they must run last. The indexers resolve a
 * descriptor to its unit, the getters hand out copies, and BuildProc writes each descriptor with
 * its channel number through a ModuleDescriptorsWriter.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
    using System;
    using System.Collections;
    using Agilent.B1500.InterOpModels;
    using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
    using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives;


    public class ResourceMap : AutoMarshalByRefObject {
        public ResourceMap(HpSmuCollection hpSmus, MpSmuCollection mpSmus, HrSmuCollection hrSmus,
            VsuSmuCollection vsus, VmuSmuCollection vmus, GnduSmuCollection gndus, HvSpguCollection hvSpgus,
            Slot[] mask) {
            // The map must exist before any Init method runs, because each one stores its
            // descriptors in it.
            map=new Hashtable();
            InitSmuDescriptorsAndSmus(hpSmus,mpSmus,hrSmus,mask);
            InitVsuDescriptorsAndVsus(vsus,mask);
            InitVmuDescriptorsAndVmus(vmus,mask);
            InitGnduDescriptorsAndGndus(gndus,mask);
            InitSpguDescriptorsAndSpgus(hvSpgus,mask);
            // InitDescriptors and InitUnits read every per-kind set and array, so they only work
            // after all five Init calls above have assigned those fields.
            InitDescriptors();
            InitUnits();
        }


        public IResourceDescriptorSet ResourceDescriptors {
            get { return resourceDescriptors; }
        }

        public ISmuDescriptorSet SmuDescriptors {
            get { return smuDescriptors; }
        }

        public ISmuDescriptorSet VsuDescriptors {
            get { return vsuDescriptors; }
        }

        public ISmuDescriptorSet VmuDescriptors {
            get { return vmuDescriptors; }
        }

        public ISmuDescriptorSet GnduDescriptors {
            get { return gnduDescriptors; }
        }

        public ISpguDescriptorSet SpguDescriptors {
            get { return spguDescriptors; }
        }


        /// <summary>
        /// Works for any kind of descriptor. An unmapped one, such as a descriptor for a unit in a
        /// masked slot, throws ArgumentOutOfRangeException instead of returning null.
        /// </summary>
        public ChannelUnit this[IResourceDescriptor dsc] {
            get {
                if (!map.ContainsKey(dsc)) throw new ArgumentOutOfRangeException();
                return (ChannelUnit)map[dsc];
            }
        }

        /// <summary>
        /// Chosen over the general indexer when the argument's static type is ISmuDescriptor. The
        /// cast throws InvalidCastException if the mapped unit is not an Smu.
        /// </summary>
        public Smu this[ISmuDescriptor dsc] {
            get {
                if (!map.ContainsKey(dsc)) throw new ArgumentOutOfRangeException();
                return (Smu)map[dsc];
            }
        }

        /// <summary>
        /// Same lookup as the general indexer, with a cast of the mapped unit to Spgu.
        /// </summary>
        public Spgu this[ISpguDescriptor dsc] {
            get {
                if (!map.ContainsKey(dsc)) throw new ArgumentOutOfRangeException();
                return (Spgu)map[dsc];
            }
        }


        /// <summary>
        /// The index runs over the combined order built by InitDescriptors: SMUs first, then VSUs,
        /// VMUs, SPGUs and GNDUs.
        /// </summary>
        public ResourceDescriptor GetResourceDescriptor(int index) {
            return resourceDescriptors[index];
        }

        public ResourceDescriptorSet GetResourceDescriptors() {
            return resourceDescriptors.Clone();
        }

        /// <summary>
        /// Array.Clone makes a shallow copy, so callers can change entries without touching this
        /// array, but the unit objects themselves are shared.
        /// </summary>
        public ChannelUnit[] GetChannelUnits() {
            return (ChannelUnit[])units.Clone();
        }


        public SmuDescriptor GetSmuDescriptor(int index) {
            return smuDescriptors[index];
        }

        public SmuDescriptorSet GetSmuDescriptors() {
            return smuDescriptors.Clone();
        }

        public SmuDescriptorSet GetVsuDescriptors() {
            return vsuDescriptors.Clone();
        }

        public SmuDescriptorSet GetVmuDescriptors() {
            return vmuDescriptors.Clone();
        }

        public SmuDescriptorSet GetGnduDescriptors() {
            return gnduDescriptors.Clone();
        }

        public Smu[] GetSmus() {
            return (Smu[])smus.Clone();
        }


        public SpguDescriptor GetSpguDescriptor(int index) {
            return spguDescriptors[index];
        }

        public SpguDescriptorSet GetSpguDescriptors() {
            return spguDescriptors.Clone();
        }

        public Spgu[] GetSpgus() {
            return (Spgu[])spgus.Clone();
        }


        /// <summary>
        /// Walks the combined descriptors in order and appends each one that has a mapped unit,
        /// together with that unit's channel number. The using block disposes the writer even if an
        /// Append call throws.
        /// </summary>
        public void BuildProc() {
            using (ModuleDescriptorsWriter w=new ModuleDescriptorsWriter()) {
                for (int i=0;i<resourceDescriptors.Count;i++) {
                    IResourceDescriptor unitDscr=resourceDescriptors[i];
                    if (map.ContainsKey(unitDscr))
                        w.Append(unitDscr,((ChannelUnit)map[unitDscr]).Channel.Number);
                }
            }
        }

        /// <summary>
        /// The three SMU collections are merged and sorted before numbering, so HP, MP and HR units
        /// share one numbering sequence.
        /// </summary>
        private void InitSmuDescriptorsAndSmus(HpSmuCollection hpSmus, MpSmuCollection mpSmus,
            HrSmuCollection hrSmus, Slot[] mask) {
            smuDescriptors=new SmuDescriptorSet();
            ChannelUnitSequence units=new ChannelUnitSequence();
            units.AddRange(hpSmus.ToArray());
            units.AddRange(mpSmus.ToArray());
            units.AddRange(hrSmus.ToArray());
            units.Sort();
            ArrayList list=new ArrayList();
            for (int i=0;i<units.Count;i++) {
                ChannelUnit unit=units[i];
                // Array.IndexOf compares with Equals. A unit whose slot is in the mask gets no
                // descriptor and no map entry, and a null mask makes Array.IndexOf throw
                // ArgumentNullException.
                if (Array.IndexOf(mask,unit.Slot)<0) {
                    Smu smu=(Smu)unit;
                    list.Add(smu);
                    // i+1 is the unit's 1-based position in the sorted list, counting masked units
                    // too. With three SMUs and the second one masked, the descriptors are created
                    // with 1 and 3.
                    SmuDescriptor dscr=smu.CreateDescriptor(i+1);
                    map[dscr]=smu;
                    smuDescriptors.Add(dscr);
                }
            }
            // Holds the unmasked SMUs in the same order as smuDescriptors.
            this.smus=(Smu[])list.ToArray(typeof(Smu));
        }

        /// <summary>
        /// Unlike the SMUs and SPGUs, VSUs are not sorted, so their numbering follows the
        /// collection's own order; the same holds for VMUs and GNDUs.
        /// </summary>
        private void InitVsuDescriptorsAndVsus(VsuSmuCollection vsus, Slot[] mask) {
            vsuDescriptors=new SmuDescriptorSet();
            ChannelUnitSequence units=new ChannelUnitSequence();
            units.AddRange(vsus.ToArray());
            ArrayList list=new ArrayList();
            for (int i=0;i<units.Count;i++) {
                ChannelUnit unit=units[i];
                if (Array.IndexOf(mask,unit.Slot)<0) {
                    VsuSmu smu=(VsuSmu)unit;
                    list.Add(smu);
                    SmuDescriptor dscr=smu.CreateDescriptor(i+1);
                    map[dscr]=smu;
                    vsuDescriptors.Add(dscr);
                }
            }
            this.vsus=(VsuSmu[])list.ToArray(typeof(VsuSmu));
        }

        private void InitVmuDescriptorsAndVmus(VmuSmuCollection vmus, Slot[] mask) {
            vmuDescriptors=new SmuDescriptorSet();
            ChannelUnitSequence units=new ChannelUnitSequence();
            units.AddRange(vmus.ToArray());
            ArrayList list=new ArrayList();
            for (int i=0;i<units.Count;i++) {
                ChannelUnit unit=units[i];
                if (Array.IndexOf(mask,unit.Slot)<0) {
                    VmuSmu smu=(VmuSmu)unit;
                    list.Add(smu);
                    SmuDescriptor dscr=smu.CreateDescriptor(i+1);
                    map[dscr]=smu;
                    vmuDescriptors.Add(dscr);
                }
            }
            this.vmus=(VmuSmu[])list.ToArray(typeof(VmuSmu));
        }

        private void InitGnduDescriptorsAndGndus(GnduSmuCollection gndus, Slot[] mask) {
            gnduDescriptors=new SmuDescriptorSet();
			// With no GNDUs, an empty array is stored before returning, so InitUnits can still
			// read gndus.Length.
			if (gndus.Count == 0) {
				this.gndus = new GnduSmu[0];
				return;
			}
            ChannelUnitSequence units=new ChannelUnitSequence();
            units.AddRange(gndus.ToArray());
            ArrayList list=new ArrayList();
            for (int i=0;i<units.Count;i++) {
                ChannelUnit unit=units[i];
                if (Array.IndexOf(mask,unit.Slot)<0) {
                    GnduSmu smu=(GnduSmu)unit;
                    list.Add(smu);
                    SmuDescriptor dscr=smu.CreateDescriptor(i+1);
                    map[dscr]=smu;
                    gnduDescriptors.Add(dscr);
                }
            }
            this.gndus=(GnduSmu[])list.ToArray(typeof(GnduSmu));
        }

        private void InitSpguDescriptorsAndSpgus(HvSpguCollection hvSpgus, Slot[] mask) {
            spguDescriptors=new SpguDescriptorSet();
            ChannelUnitSequence units=new ChannelUnitSequence();
            units.AddRange(hvSpgus.ToArray());
            // SPGUs are sorted before numbering, as the SMUs are.
            units.Sort();
            ArrayList list=new ArrayList();
            for (int i=0;i<units.Count;i++) {
                ChannelUnit unit=units[i];
                if (Array.IndexOf(mask,unit.Slot)<0) {
                    Spgu spgu=(Spgu)unit;
                    list.Add(spgu);
                    SpguDescriptor dscr=spgu.CreateDescriptor(i+1);
                    map[dscr]=spgu;
                    spguDescriptors.Add(dscr);
                }
            }
            spgus=(Spgu[])list.ToArray(typeof(Spgu));
        }

        private void InitDescriptors() {
            int total=0;
            total+=smuDescriptors.Count;
            total+=vsuDescriptors.Count;
            total+=vmuDescriptors.Count;
            total+=spguDescriptors.Count;
            total+=gnduDescriptors.Count;
            // The total sizes the combined array exactly. For example, with 4 SMUs, 0 VSUs, 2
            // VMUs, 1 SPGU and 1 GNDU the total is 8, and the copy offsets are 0, 4, 4, 6 and 7.
            ResourceDescriptor[] dscrs=new ResourceDescriptor[total];
            int offset=0;
            Array.Copy(smuDescriptors.ToArray(),0,dscrs,offset,smuDescriptors.Count);
            offset+=smuDescriptors.Count;
            Array.Copy(vsuDescriptors.ToArray(),0,dscrs,offset,vsuDescriptors.Count);
            offset+=vsuDescriptors.Count;
            Array.Copy(vmuDescriptors.ToArray(),0,dscrs,offset,vmuDescriptors.Count);
            offset+=vmuDescriptors.Count;
            Array.Copy(spguDescriptors.ToArray(),0,dscrs,offset,spguDescriptors.Count);
            offset+=spguDescriptors.Count;
            Array.Copy(gnduDescriptors.ToArray(),0,dscrs,offset,gnduDescriptors.Count);
            offset+=gnduDescriptors.Count;
            resourceDescriptors=new ResourceDescriptorSet(dscrs);
        }

        /// <summary>
        /// Copies the unit arrays in the same kind order as InitDescriptors, so both combined
        /// arrays hold the kinds in matching blocks.
        /// </summary>
        private void InitUnits() {
            int total=0;
            total+=smus.Length;
            total+=vsus.Length;
            total+=vmus.Length;
            total+=spgus.Length;
            total+=gndus.Length;
            units=new ChannelUnit[total];
            int offset=0;
            Array.Copy(smus,0,units,offset,smus.Length);
            offset+=smus.Length;
            Array.Copy(vsus,0,units,offset,vsus.Length);
            offset+=vsus.Length;
            Array.Copy(vmus,0,units,offset,vmus.Length);
            offset+=vmus.Length;
            Array.Copy(spgus,0,units,offset,spgus.Length);
            offset+=spgus.Length;
            Array.Copy(gndus,0,units,offset,gndus.Length);
            offset+=gndus.Length;
        }

        /// <summary>
        /// A single table shared by all unit kinds, keyed by descriptor, so equal descriptors of
        /// different kinds would overwrite each other's entry.
        /// </summary>
        private Hashtable map;
        private SmuDescriptorSet smuDescriptors;
        private Smu[] smus;
        private SmuDescriptorSet vsuDescriptors;
        private VsuSmu[] vsus;
        private SmuDescriptorSet vmuDescriptors;
        private VmuSmu[] vmus;
        private SmuDescriptorSet gnduDescriptors;
        private GnduSmu[] gndus;
        private SpguDescriptorSet spguDescriptors;
        private Spgu[] spgus;
        private ResourceDescriptorSet resourceDescriptors;
        /// <summary>
        /// Holds all unmasked units in SMU, VSU, VMU, SPGU, GNDU order, as assigned by InitUnits.
        /// </summary>
        private ChannelUnit[] units;
    }
}
