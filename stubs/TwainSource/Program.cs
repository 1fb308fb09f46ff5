// Stand-in for a TWAIN data source as an image editor's "Acquire" drives it: connects to inPhoto's named pipe,
// asks for an image and waits; prints the path of the image inPhoto hands over (and copies the file where told).
using System;
using System.IO;
using System.IO.Pipes;

namespace TwainSource
{
    public static class Program
    {
        /// <summary>TwainSource [copy-to-file]: 0 with an image, 1 when inPhoto ended without one, 2 when it is not running.</summary>
        public static int Main(string[] args)
        {
            const string pipeName = "inPhoto";
            var copyTo = args.Length > 0 ? args[0] : null;
            using (var pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut))
            {
                try
                {
                    pipe.Connect(5000);
                }
                catch (TimeoutException)
                {
                    Console.Error.WriteLine("inPhoto is not running (no pipe \"{0}\").", pipeName);
                    return 2;
                }
                new StreamWriter(pipe) { AutoFlush = true }.WriteLine("ACQUIRE");
                Console.WriteLine("Waiting for an image: press \"To TWAIN\" (F4) in inPhoto.");
                var imageFilePath = new StreamReader(pipe).ReadLine();
                if (imageFilePath == null)
                {
                    Console.Error.WriteLine("inPhoto ended the session without an image.");
                    return 1;
                }
                if (copyTo != null)
                {
                    File.Copy(imageFilePath, copyTo, true);
                }
                Console.WriteLine(imageFilePath);
                return 0;
            }
        }
    }
}
