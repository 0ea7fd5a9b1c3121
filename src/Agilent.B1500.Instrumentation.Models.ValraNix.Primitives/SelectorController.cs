/*
 * Edits selector settings held in the setup context for the SMUs listed in the configuration's
 * resource map. Clear, SetSmuFixedFor and SetAuxBasedFor replace the selector-port object stored
 * in Context.Configuration.Ports under each SMU's channel. Activate and Inactivate only flip the
 * Context.SelectorSetting flag. SwitchToSmu and SwitchToAux write a connect command straight to
 * Context.Cuio.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
    using System;
    using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;


    public class SelectorController : Setup, ISelectorController {
        public SelectorController(ISetupContext context) :
            base(context) {
        }

        public bool Available {
            get { return GetSelectorAvailability(); }
        }


        /// <summary>
        /// Copies the SMU descriptors into a new set, so callers can change the result without
        /// affecting the map.
        /// </summary>
        public ResourceDescriptorSet GetSmuDscrs() {
            ResourceDescriptorSet dscrs=new ResourceDescriptorSet();
            SmuDescriptorSet smuDscrs=Context.Configuration.Map.GetSmuDescriptors();
            for (int i=0;i<smuDscrs.Count;i++)
                dscrs.Add(smuDscrs[i]);
            return dscrs;
        }

        public void Clear() {
            ChannelUnitPortMap ports=Context.Configuration.Ports;
            // Covers only the descriptors the map reports as SMUs. Each one gets a
            // NullSelectorPort in place of any port it held before.
            SmuDescriptorSet dscrs=Context.Configuration.Map.GetSmuDescriptors();
            for (int i=0;i<dscrs.Count;i++) {
                Smu smu=MapInCtxt(dscrs[i]);
                ports[smu.Channel].SelectorPort=new NullSelectorPort();
            }
        }

        public void Activate() {
            Context.SelectorSetting=true;
        }

        public void Inactivate() {
            Context.SelectorSetting=false;
        }

        public void SwitchToSmu(SelectorChannel ch) {
            Context.Cuio.Write(SelectorPort.ConnectSmu(ch));
        }

        public void SwitchToAux(SelectorChannel ch) {
            Context.Cuio.Write(SelectorPort.ConnectAux(ch));
        }

        public void SetSmuFixedFor(SelectorChannel ch, IResourceDescriptor unit) {
            SmuDescriptorSet dscrs=Context.Configuration.Map.GetSmuDescriptors();
            // The unit must be one of the map's SMU descriptors; any other descriptor, including a
            // VSU, VMU, GNDU or SPGU descriptor, throws ArgumentException.
            int index=dscrs.IndexOf(unit);
            if (index<0) throw new ArgumentException();
            Smu smu=MapInCtxt(dscrs[index]);
            ChannelUnitPortMap ports=Context.Configuration.Ports;
            ports[smu.Channel].SelectorPort=new SmuFixedSelectorPort(ch);
        }

        public void SetAuxBasedFor(SelectorChannel ch, IResourceDescriptor unit) {
            SmuDescriptorSet dscrs=Context.Configuration.Map.GetSmuDescriptors();
            // Same lookup as SetSmuFixedFor, but stores an AuxBasedSelectorPort for the channel.
            int index=dscrs.IndexOf(unit);
            if (index<0) throw new ArgumentException();
            Smu smu=MapInCtxt(dscrs[index]);
            ChannelUnitPortMap ports=Context.Configuration.Ports;
            ports[smu.Channel].SelectorPort=new AuxBasedSelectorPort(ch);
        }

        public override void SetUp() {
        }


        private bool GetSelectorAvailability() {
            return Context.Configuration.SelectorAvailable;
        }
    }
}
