/*
 * Groups twenty lowercase, hyphen-joined maneuver names such as turn-left or ferry-train as static
 * strings on a struct with no instance fields, so a Maneuver value itself carries no data.
 */
namespace PelvoRio
{
    public struct Maneuver
    {
        /// <summary>
        /// With no access modifier these fields are private to the struct, and as non-const static
        /// fields they can be reassigned from inside it.
        /// </summary>
        static string Ferry = "ferry";
        static string FerryTrain = "ferry-train";
        static string ForkLeft = "fork-left";
        static string ForkRight = "fork-right";
        static string KeepLeft = "keep-left";
        static string KeepRight = "keep-right";
        static string Merge = "merge";
        static string RampLeft = "ramp-left";
        static string RampRight = "ramp-right";
        static string RoundaboutLeft = "roundabout-left";
        static string RoundaboutRight = "roundabout-right";
        static string Straight = "straight";
        static string TurnLeft = "turn-left";
        static string TurnRight = "turn-right";
        static string TurnSharpLeft = "turn-sharp-left";
        static string TurnSharpRight = "turn-sharp-right";
        static string TurnSlightLeft = "turn-slight-left";
        static string TurnSlightRight = "turn-slight-right";
        static string UturnLeft = "uturn-left";
        static string UturnRight = "uturn-right";
    }
}
