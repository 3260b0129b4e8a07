// Stand-in for FishNet (networking library): how integers are written.
namespace FishNet.Serializing.Helping
{
    public enum AutoPackType
    {
        /// <summary>Fixed size, little-endian.</summary>
        Unpacked,
        /// <summary>Zigzag varint: small values, negative ones too, take few bytes.</summary>
        Packed
    }
}
