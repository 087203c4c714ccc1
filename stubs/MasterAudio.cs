// Stand-in for the Master Audio plug-in: there is no sound device here, so a sound is written to the console.
namespace DarkTonic.MasterAudio {
    public class MasterAudio {
        public static void PlaySound(string sType) => System.Console.WriteLine("sound: " + sType);
    }
}
