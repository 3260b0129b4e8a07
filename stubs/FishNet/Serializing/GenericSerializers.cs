// Stand-in for FishNet (networking library): per-type writers and readers, filled at start by the
// generated code (src/FishNet/Serializing/Generated/CustomSerialization.cs).
using System;

namespace FishNet.Serializing
{
    public static class GenericWriter<T>
    {
        public static Action<Writer, T> Write;
    }

    public static class GenericReader<T>
    {
        public static Func<Reader, T> Read;
    }
}
