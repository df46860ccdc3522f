namespace Rooster
{
    /// <summary>
    /// A game on the Rooster server: an ad that a slot shows, or this game's own info.
    /// </summary>
    public class GameAd {
        public string id;
        public string name;
        public string gPlus;
        public GameConfig gameConfig;
    }

    public class GameConfig {
        public int version;
    }

    public class AdConfig {
        public string displayType;
    }

    public class GameInfoData {
        public GameAd data;
    }

    public class AdConfigData {
        public AdConfig data;
    }

    public class GameAdData {
        public GameAd[] data;
    }
}
