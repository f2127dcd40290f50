// Plays the game's part: pawns, buildings made from the mod's Defs, power, 600 ticks.
using System;
using System.Linq;
using ConditionRed;
using RimWorld;
using Verse;

// The first argument is the colonist count and the second the hostile count, so "2 3" makes pawns
// 0 and 1 colonists and pawns 2 to 4 hostile.
int colonists = int.Parse(args[0]);
for (int i = 0; i < colonists + int.Parse(args[1]); i++)
    Find.ListerPawns.AllPawns.Add(new Pawn { IsColonist = i < colonists, HostileToColony = i >= colonists });
// The order matters below: things[1] is the sensor and things[2] is the second lamp.
var things = new[] { "AlertLamp", "ThreatSensor", "AlertLamp" }.Select(ThingMaker.MakeThing).Cast<ThingWithComps>().ToArray();
foreach (ThingWithComps thing in things)
{
    thing.SpawnSetup();
    if (thing is AlertLamp)
        thing.GetComp<CompPowerTrader>().PowerOn = true;
}
for (int tick = 1; tick <= 600; tick++)
{
    // The second lamp loses power at tick 360 and the sensor is destroyed at tick 480, but the
    // sensor's status is still printed from the object kept in things.
    if (tick == 360)
        things[2].GetComp<CompPowerTrader>().PowerOn = false;
    if (tick == 480)
        things[1].Destroy();
    // A copy of the list is looped over, so a tick that adds or removes buildings cannot break the
    // loop.
    foreach (Thing thing in Find.ListerBuildings.allBuildingsColonist.ToList())
        thing.Tick();
    if (tick % 60 == 0)
        Console.WriteLine($"tick {tick}: sensor {((ThreatSensor)things[1]).GetAlertStatus()}" + string.Concat(things.OfType<AlertLamp>()
            .Select(lamp => lamp.GetComp<CompGlower>()).Select(glower => glower.Lit ? $", lamp lit {glower.def.glowColor}" : ", lamp dark")));
}
