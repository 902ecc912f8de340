using System;
using System.IO;

namespace Tests
{
    /// <summary>HOME at a fresh temporary folder while it lives.</summary>
    public sealed class TempHome : IDisposable
    {
        readonly string previous = Environment.GetEnvironmentVariable("HOME");

        public TempHome()
        {
            Path = Directory.CreateTempSubdirectory("rdm-home-").FullName;
            Environment.SetEnvironmentVariable("HOME", Path);
        }

        public string Path { get; }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("HOME", previous);
        }
    }
}
