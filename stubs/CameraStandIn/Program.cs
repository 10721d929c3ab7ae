// Camera stand-in: starts one simulated camera on 127.0.0.1 (port from the first argument, else a free one) until Enter is pressed.
using System;

namespace CameraStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 0;
            using (var camera = new CameraServer(new CameraState(), port))
            {
                Console.WriteLine("Camera stand-in listening on 127.0.0.1:{0}. Press Enter to stop.", camera.Port);
                Console.ReadLine();
            }
        }
    }
}
