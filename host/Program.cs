using System;

namespace Host
{
    // The start: Unity's part. It loads the scene from GameControl once GameControl builds.
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.Error.WriteLine("GameControl does not build yet: see src/Game.csproj's list of files not yet building.");
            return 1;
        }
    }
}
