/*
 * Rates the colony's danger and exposes a matching lamp colour. The status is recomputed every 120
 * ticks, or on any tick while it is unknown, by comparing hostile pawns with colonists. The shared
 * colour array is rewritten from the status on every tick, which lets red pulse. Lamps hold
 * references to the sensor, so destroying it first clears that reference from each linked
 * colonist-owned lamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Verse;
using RimWorld;

namespace ConditionRed
{
    class ThreatSensor : Building
    {
        public AlertStatus alert = AlertStatus.unknown;
        /// <summary>
        /// Lamps keep this same array instance, so it is rewritten in place rather than replaced.
        /// </summary>
        public byte[] lampColour = new byte[3];

        private ListerPawns pawnCounter = new ListerPawns();
        private int numFriendlies;
        private int numHostiles;
        private int counter = 0;

        public override void Tick()
        {
            base.Tick();

            if (counter > 120) counter = 1;

            if (counter == 120 || alert == AlertStatus.unknown)
                UpdateAlertStatus();

            UpdateLampColour();

            counter++;            
        }

        private void UpdateAlertStatus()
        {
            numFriendlies = Find.ListerPawns.ColonistCount;
            numHostiles = Find.ListerPawns.PawnsHostileToColony.Count();

            if (numHostiles > 0)
            {
                // Ties favour the colony: 3 hostiles against 3 colonists gives yellow, and 4
                // against 3 gives red.
                if (numHostiles <= numFriendlies)
                    alert = AlertStatus.yellow;
                else
                    alert = AlertStatus.red;
            }
            else
            {
                alert = AlertStatus.green;
            }
        }

        private void UpdateLampColour()
        {
            switch (alert)
            {
                case AlertStatus.green:
                    lampColour[0] = 210;
                    lampColour[1] = 210;
                    lampColour[2] = 210;
                    break;
                case AlertStatus.yellow:
                    lampColour[0] = 210;
                    lampColour[1] = 210;
                    lampColour[2] = 0;
                    break;
                case AlertStatus.red:
                    // counter runs 1 to 120, so red is at full brightness for the first half of
                    // each cycle and at half brightness for the second.
                    if (counter <= 60) // flashes red lamp
                    {
                        lampColour[0] = 222;
                        lampColour[1] = 0;
                        lampColour[2] = 0;
                    }
                    else
                    {
                        lampColour[0] = 111;
                        lampColour[1] = 0;
                        lampColour[2] = 0;
                    }
                    break;
            }
        }

        private void UnlinkConnectedLamps()
        {
            IEnumerable<AlertLamp> alertLamps = Find.ListerBuildings.AllBuildingsColonistOfClass<AlertLamp>();

            foreach (AlertLamp a in alertLamps)
            {
                if (a.threatSensor != null)
                {
                    if (a.threatSensor == this)
                        a.threatSensor = null;
                }                    
            }
        }

        public override void Destroy(DestroyMode mode = DestroyMode.Vanish)
        {
            // Unlinking comes before base destruction. The lamps then go dark and relink to
            // another sensor, if one exists, on their next 120-tick check.
            UnlinkConnectedLamps();
            base.Destroy(mode);
        }

        public AlertStatus GetAlertStatus()
        {
            return alert;
        }

        public byte[] GetLampColour()
        {
            return lampColour;
        }
    }
}
