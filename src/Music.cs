using System;
using System.Collections.Generic;

namespace SDVXChartManager
{
    /// <summary>
    /// Who holds a music ID: the game itself, another mod, or this mod.
    /// </summary>
    public enum MusicType
    {
        NATIVE,
        OTHER,
        KVOLT
    }

    public enum DifficultyName
    {
        NOV = 0,
        ADV = 1,
        EXH = 2,
        SPE = 3
    }

    /// <summary>
    /// The kind of the fourth difficulty; 0 when the song has none.
    /// </summary>
    public enum InfiniteType
    {
        INF = 1,
        GRV = 2,
        HVN = 3,
        MXM = 4
    }

    public class MusicBase
    {
        public int ID { get; set; }
        public String Title { get; set; }
        public MusicType MusicType { get; set; }
    }

    public class Music : MusicBase
    {
        public String Artist { get; set; }
        /// <summary>
        /// Tempos in hundredths, e.g. 12050 for 120.5 BPM.
        /// </summary>
        public int BPMMin { get; set; }
        public int BPMMax { get; set; }
        public int Volume { get; set; }
        /// <summary>
        /// yyyymmdd
        /// </summary>
        public String ReleaseDate { get; set; }
        public InfiniteType InfVer { get; set; }
        public Dictionary<DifficultyName, Difficulty> Difficulties { get; private set; }

        public Music()
        {
            Difficulties = new Dictionary<DifficultyName, Difficulty>();
        }
    }
}
