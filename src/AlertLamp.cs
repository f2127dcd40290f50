/*
 * Drives a powered lamp from a threat sensor's colour. On spawn it caches its power and glow
 * components and links to the first colonist-owned ThreatSensor. Each tick it copies the sensor's
 * RGB bytes into the glow while powered and linked. Otherwise it goes dark and retries the link
 * every 120 ticks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Verse;
using RimWorld;

namespace ConditionRed
{
    class AlertLamp : Building
    {
        public ThreatSensor threatSensor = null;

        private byte[] lampColour = new byte[3];

        private CompGlower glowerComp;
        private CompPowerTrader powerComp;

        private int counter = 0;

        public override void SpawnSetup()
        {
            base.SpawnSetup();
            powerComp = GetComp<CompPowerTrader>();
            glowerComp = GetComp<CompGlower>();

            LinkToThreatSensor();
        }

        public override void Tick()
        {
            base.Tick(); 

            // counter runs 0, then 1 to 120 over and over, so the 120 branches fire once every 120
            // ticks.
            if (counter > 120) counter = 1;

            if(powerComp.PowerOn && threatSensor != null)
            {
                if (counter == 120)
                    lampColour = threatSensor.GetLampColour();

                glowerComp.Lit = false;
                glowerComp.def.glowColor.r = lampColour[0];
                glowerComp.def.glowColor.g = lampColour[1];
                glowerComp.def.glowColor.b = lampColour[2];
                glowerComp.Lit = true;

            }
            else
            {
                if (counter == 120)                 
                    LinkToThreatSensor();
                
                glowerComp.Lit = false;
            }

            counter++;
        }

        private void LinkToThreatSensor()
        {
            IEnumerable<ThreatSensor> threatSensors = Find.ListerBuildings.AllBuildingsColonistOfClass<ThreatSensor>();

            if (threatSensors.Count() > 0)
                threatSensor = threatSensors.First();
            else
                threatSensor = null;
        }
    }
}
