// The program: the engine's start-up (the first scene) and the device (frames in real time, input lines on standard input).
using System;

namespace Start
{
    public static class Program
    {
        /// <summary>GAME_DATA_DIR and GAME_HOSTS (read by the engine stand-in) are the settings.</summary>
        public static void Main()
        {
            FirstScene.Launch();
            new Device(Console.Out).Run(Console.In);
        }
    }
}
