namespace Common.Infrastructure.Modes.Types
{
    /// <summary>
    /// Three-byte RGB colour with no alpha.
    /// </summary>
    public struct Int24
    {
        private byte _b0;
        private byte _b1;
        private byte _b2;

        /// <summary>
        /// Takes the low 24 bits as 0xRRGGBB; e.g. 0x123456 gives Red 0x12, Green 0x34, Blue 0x56.
        /// Higher bits are dropped.
        /// </summary>
        public Int24(uint value)
        {
            _b0 = (byte)(value >> 16);
            _b1 = (byte)(value >> 8);
            _b2 = (byte)(value & 0xFF);
        }

        public Int24(byte r, byte g, byte b)
        {
            _b0 = r;
            _b1 = g;
            _b2 = b;
        }

        public byte Red => _b0;
        public byte Green => _b1;
        public byte Blue => _b2;
    }
}
