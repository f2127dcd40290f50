/*
 * Each test resets the static Find listers, adds pawns, spawns buildings from the XML Defs and
 * advances time by ticking every listed building. The tests check three things: the sensor rates
 * danger on ticks 1 and 121, a powered lamp shows the sensor's colour, and a lamp moves to another
 * sensor when its own is destroyed.
 */
using System.Linq;
using ConditionRed;
using RimWorld;
using Verse;
using Xunit;

// Find is static: all tests stay in this one class, which xunit runs in series.
public class ConditionRedTests
{
    /// <summary>
    /// Both listers are replaced so that no pawns or buildings carry over from an earlier test, and
    /// then the map's one sensor is spawned.
    /// </summary>
    private static ThreatSensor NewMap(int colonists)
    {
        Find.ListerBuildings = new ListerBuildings();
        Find.ListerPawns = new ListerPawns();
        AddPawns(colonists, false);
        return (ThreatSensor)Spawn("ThreatSensor");
    }

    private static void AddPawns(int n, bool hostile)
    {
        for (int i = 0; i < n; i++)
            Find.ListerPawns.AllPawns.Add(new Pawn { IsColonist = !hostile, HostileToColony = hostile });
    }

    private static Thing Spawn(string defName)
    {
        var thing = (ThingWithComps)ThingMaker.MakeThing(defName);
        thing.SpawnSetup();
        if (thing is AlertLamp)
            thing.GetComp<CompPowerTrader>().PowerOn = true;
        return thing;
    }

    private static void Ticks(int n)
    {
        for (int i = 0; i < n; i++)
            foreach (Thing thing in Find.ListerBuildings.allBuildingsColonist.ToList())
                thing.Tick();
    }

    private static string Glow(AlertLamp lamp)
    {
        var glower = lamp.GetComp<CompGlower>();
        return glower.Lit ? glower.def.glowColor.ToString() : "dark";
    }

    /// <summary>
    /// With two colonists, 0 hostiles rate green, 2 rate yellow and 3 rate red, and each status has
    /// its own lamp colour.
    /// </summary>
    [Theory]
    [InlineData(0, "green", "210,210,210")]
    [InlineData(2, "yellow", "210,210,0")]
    [InlineData(3, "red", "111,0,0")]
    public void SensorRatesTheDangerAgainEvery120Ticks(int hostiles, string status, string colour)
    {
        ThreatSensor sensor = NewMap(2);
        // The first tick rates the map with no hostiles present. Hostiles added after it go unseen
        // through tick 120, so the status stays green, and they are counted on tick 121.
        Ticks(1);
        AddPawns(hostiles, true);
        Ticks(119);
        Assert.Equal(AlertStatus.green, sensor.GetAlertStatus());
        Ticks(1);
        Assert.Equal(status, sensor.GetAlertStatus().ToString());
        Assert.Equal(colour, string.Join(",", sensor.GetLampColour()));
    }

    [Fact]
    public void PoweredLampGlowsInTheSensorsFlashingRedAndGoesDarkWithoutPower()
    {
        NewMap(1);
        AddPawns(2, true);
        var lamp = (AlertLamp)Spawn("AlertLamp");
        // One colonist against two hostiles rates red on tick 121, showing 111,0,0, and the next
        // tick shows 222,0,0.
        Ticks(121);
        Assert.Equal("111,0,0", Glow(lamp));
        Ticks(1);
        Assert.Equal("222,0,0", Glow(lamp));
        lamp.GetComp<CompPowerTrader>().PowerOn = false;
        Ticks(1);
        Assert.Equal("dark", Glow(lamp));
    }

    [Fact]
    public void RemovingASensorUnlinksOnlyItsLampsWhichLinkToAnotherLater()
    {
        ThreatSensor first = NewMap(1);
        Thing second = Spawn("ThreatSensor");
        var lamp = (AlertLamp)Spawn("AlertLamp");
        Ticks(121);
        // Right after the second sensor is destroyed, the lamp is held by the first.
        second.Destroy();
        Assert.Same(first, lamp.threatSensor);
        // With no sensor left, the lamp is dark after one tick, and a newly spawned sensor takes
        // it within 120 ticks.
        first.Destroy();
        Ticks(1);
        Assert.Equal("dark", Glow(lamp));
        Thing third = Spawn("ThreatSensor");
        Ticks(120);
        Assert.Same(third, lamp.threatSensor);
    }
}
