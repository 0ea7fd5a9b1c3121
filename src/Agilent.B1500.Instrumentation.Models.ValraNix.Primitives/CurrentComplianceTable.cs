/*
 * Keeps the smallest absolute current compliance seen for each Smu and uses it to rewrite an Ri
 * command's ranging to fit that compliance. FixUp returns null when no rewrite applies, for a null
 * channel, auto ranging or an unknown Smu, and otherwise returns an adjusted clone.
 */
using System;
using System.Collections;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    public class CurrentComplianceTable
    {
        public CurrentComplianceTable()
        {
            this.table = new Hashtable();
        }
        
        public Ri FixUp( Ri ri )
        {
            if( null == ri )
            {
                throw new ArgumentNullException();
            }
            
            if( ri.Channel.Equals( Channel.Null ) )
            {
                return null;
            }
            
            if( ri.Ranging.Equals( SmuImRanging.ImAuto ) )
            {
                return null;
            }
            
            return CreateRi( ri );
        }
        
        public void Add( Smu smu, double compliance )
        {
            if( null == smu )
            {
                throw new ArgumentException();
            }
            
            // Only the tightest limit is kept. Example: Add(smu, -0.1) stores 0.1, a later 0.05
            // replaces it, and a later 0.2 does not.
            compliance = Math.Abs( compliance );
            
            if( this.table.ContainsKey( smu ) )
            {
                double old = (double)this.table[smu];
                if( compliance < old )
                {
                    this.table[smu] = compliance;
                }
            }
            else
            {
                this.table.Add( smu, compliance );
            }
        }
        
        /// <summary>
        /// Picks the auto current-source range for the stored compliance and clips the requested
        /// ranging to it on ri.Clone(). Returns null when no Smu in the table has ri's channel.
        /// </summary>
        private Ri CreateRi( Ri ri )
        {
            Smu smu = FindSmuFor( ri.Channel );
            if ( null == smu )
            {
                return null;
            }
            
            double ic = (double)this.table[smu];
            SmuIsRange isRange = smu.Traits.GetIsRange( SmuIsRanging.IsAuto , ic );
            
            Ri newRi = (Ri)ri.Clone();
            newRi.Ranging = smu.Traits.ClipImRanging( ri.Ranging, isRange );

            // Compliance at or below 100 pA falls back to auto ranging.
            if( smu is HpSmu || smu is MpSmu )
            {
                if( ic <= SmuIsRange.Is100pA.AbsMaxValue )
                {
                    newRi.Ranging = SmuImRanging.ImAuto;
                }
            }

            return newRi;
        }
        
        private Smu FindSmuFor( Channel channel )
        {
            // Linear scan over Hashtable keys, whose order is unspecified, so when two Smus share
            // a channel either one may be returned.
            foreach( Smu key in this.table.Keys )
            {
                if( key.Channel.Equals( channel ) )
                {
                    return key;
                }
            }
            
            return null;
        }
        
        private Hashtable table;
    }
}
