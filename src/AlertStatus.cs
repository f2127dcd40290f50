/*
 * Threat levels for the sensor; unknown forces an immediate recount.
 */
using Verse;

namespace ConditionRed
{
    public enum AlertStatus
    {
        unknown,
        green,
        yellow,
        red
    }
}
