/*
 * Maps game statistics whose 64-bit counters arrive split into two signed 32-bit halves.
 * SerializedLongData joins the halves in GetLong and splits a value in SetLong.
 */
namespace aldetor.server.response
{
    [System.Serializable]
    public class StatisticsResponse : IServerResponse
    {
        [System.Serializable]
        public class SerializedLongData
        {
            public int low;
            public int high;

            public long GetLong()
            {
                long result = this.high;
                result <<= 32;
                // Casting low to uint stops it from sign-extending: with high 0 and low -1 the
                // result is 4294967295, not -1.
                result |= (uint)this.low;

                return result;
            }

            public void SetLong(long _value)
            {
                // For example, 4294967296 splits into low 0 and high 1. Each half keeps its raw
                // bits and wraps into a signed int.
                low = (int)(_value & 0xffffffff);
                high = (int)(_value >> 32);
            }
        }
        
        [System.Serializable]
        public class LongData
        {
            public SerializedLongData killedEnemies;
            public SerializedLongData collectedCredits;
            public SerializedLongData overallPoints;
        }

        public LongData longs;
    }
}
