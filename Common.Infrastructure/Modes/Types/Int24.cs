/*
 * Stores one RGB colour as three bytes. It can be built from separate bytes or unpacked from a
 * packed 0xRRGGBB integer.
 */
namespace Common.Infrastructure.Modes.Types
{
    public struct Int24
    {
        private byte _red;
        private byte _green;
        private byte _blue;

        /// <summary>
        /// Takes bits 16–23, 8–15 and 0–7; bits 24–31 are dropped, so 0x12345678 gives red 0x34,
        /// green 0x56 and blue 0x78.
        /// </summary>
        public Int24(uint value)
        {
            _red = (byte)(value >> 16);
            _green = (byte)(value >> 8);
            _blue = (byte)(value & 0xFF);
        }

        public Int24(byte r, byte g, byte b)
        {
            _red = r;
            _green = g;
            _blue = b;
        }

        public byte Red => _red;
        public byte Green => _green;
        public byte Blue => _blue;
    }
}
