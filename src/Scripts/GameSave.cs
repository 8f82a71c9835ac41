/*
 * Holds a play count and an endings string in static fields.
 */
using UnityEngine;
using Ink;
using Ink.Runtime;

namespace PELTAVAN
{
    public static class GameSave
    {
        public static int Plays;
        public static string Endings;
    }
}
