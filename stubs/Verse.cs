// A plain stand-in for RimWorld's game code (old API), not the game: what the mod calls, and making things from Defs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Verse
{
    public enum DestroyMode
    {
        Vanish
    }

    public class Thing
    {
        /// <summary>
        /// Adds any spawned thing to the colonist building list, while RimWorld lists only
        /// buildings the colony owns.
        /// </summary>
        public virtual void SpawnSetup() => Find.ListerBuildings.allBuildingsColonist.Add(this);

        public virtual void Destroy(DestroyMode mode = DestroyMode.Vanish) => Find.ListerBuildings.allBuildingsColonist.Remove(this);

        public virtual void Tick()
        {
        }
    }

    /// <summary>
    /// Comps never tick here: unlike RimWorld's ThingWithComps, no Tick override calls each comp's
    /// CompTick.
    /// </summary>
    public class ThingWithComps : Thing
    {
        public List<ThingComp> comps = new List<ThingComp>();

        public T GetComp<T>() where T : ThingComp => comps.OfType<T>().FirstOrDefault();
    }

    public class Building : ThingWithComps
    {
    }

    public class ThingComp
    {
    }

    public class CompProperties
    {
        public ColorInt glowColor;
    }

    public struct ColorInt
    {
        public int r, g, b;

        public override string ToString() => $"{r},{g},{b}";
    }

    public class Pawn
    {
        public bool IsColonist, HostileToColony;
    }

    public class ListerPawns
    {
        public List<Pawn> AllPawns = new List<Pawn>();
        public int ColonistCount => AllPawns.Count(p => p.IsColonist);
        public IEnumerable<Pawn> PawnsHostileToColony => AllPawns.Where(p => p.HostileToColony);
    }

    public class ListerBuildings
    {
        public List<Thing> allBuildingsColonist = new List<Thing>();
        public IEnumerable<T> AllBuildingsColonistOfClass<T>() => allBuildingsColonist.OfType<T>();
    }

    public static class Find
    {
        public static ListerBuildings ListerBuildings = new ListerBuildings();
        public static ListerPawns ListerPawns = new ListerPawns();
    }

    public static class ThingMaker
    {
        /// <summary>
        /// Takes a def name and reads the Defs XML itself, while RimWorld's MakeThing takes a
        /// ThingDef.
        /// </summary>
        public static Thing MakeThing(string defName)
        {
            string dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "Defs")))
                dir = Path.GetDirectoryName(dir);
            XElement def = Directory.GetFiles(Path.Combine(dir, "Defs"), "*.xml", SearchOption.AllDirectories)
                .SelectMany(f => XDocument.Load(f).Descendants("ThingDef"))
                .First(d => (string)d.Element("defName") == defName);
            var thing = (ThingWithComps)Make((string)def.Element("thingClass"));
            foreach (XElement compClass in def.Descendants("compClass"))
                thing.comps.Add((ThingComp)Make(compClass.Value));
            return thing;
        }

        private static object Make(string typeName) => Activator.CreateInstance(AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(a => new[] { typeName, "RimWorld." + typeName }.Select(a.GetType))
            .First(t => t != null));
    }
}

namespace RimWorld
{
    public class CompPowerTrader : Verse.ThingComp
    {
        public bool PowerOn;
    }

    public class CompGlower : Verse.ThingComp
    {
        public bool Lit;
        public Verse.CompProperties def = new Verse.CompProperties();
    }
}
