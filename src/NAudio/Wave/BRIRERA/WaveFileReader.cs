using System.IO;

namespace NAudio.Wave.BRIRERA
{
    public class WaveFileReader : NAudio.Wave.WaveFileReader
    {
        public WaveFileReader(string waveFile)
            : base(waveFile)
        {
        }

        public WaveFileReader(Stream inputStream)
            : base(inputStream)
        {
        }
    }
}
