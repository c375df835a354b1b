/*
 * Encodes results as ints: positive means done, zero still running, and negative an error with the
 * sign bit set, the object id in bits 16 to 30 and the code in bits 0 to 15.
 */
namespace SelneTec
{
    internal static class Ret
    {
        internal static readonly int Ok = +1;
        internal static readonly int None = 0;

        internal static int MakeErr(PObj obj, uint err)
        {
            return (int.MinValue | (((int)(obj) & 0x7fff) << 16) | (int)err & 0xffff);
        }

        internal static string ToString(int r)
        {
            if (r > 0)
                return ("ok (" + r.ToString() + ")");
            if (r == None)
                return "none";

            return (string.Format("E:{0,4:X4}:{1,4:X4}", (uint)((r >> 16) & 0x7fff), (r & 0xffff)));
        }
    }
}
