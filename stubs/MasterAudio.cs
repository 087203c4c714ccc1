// Stand-in for the Master Audio plug-in: there is no sound device here, so a sound is written to the console.
namespace DarkTonic.MasterAudio {
    public class MasterAudio {
        public static void PlaySound(string sType, float volumePercentage, float? pitch, float delaySoundTime,
                                     string variationName, bool isChaining, bool isSingleSubscribedPlay) =>
            System.Console.WriteLine("sound: " + sType);
    }
}
