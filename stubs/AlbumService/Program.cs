// Console entry of the album web service stand-in: serves on http://localhost:10000/ (or the
// prefix given as the first argument) until the process is stopped.
using System;
using System.Threading;

namespace AlbumService
{
    static class Program
    {
        static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : "http://localhost:10000/";
            using (new AlbumServiceStub(prefix).Start())
            {
                Console.WriteLine($"Album service stand-in listening on {prefix}");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
