using System;
using System.IO;
using Daldevel.RemoteDesktopManager.Managers;

namespace Tests
{
    /// <summary>HOME at a fresh temporary folder, with the options read from there, while it lives.</summary>
    public sealed class TempHome : IDisposable
    {
        readonly string previous = Environment.GetEnvironmentVariable("HOME");

        public TempHome()
        {
            Path = Directory.CreateTempSubdirectory("rdm-home-").FullName;
            Environment.SetEnvironmentVariable("HOME", Path);
            OptionManager.LoadOptions();
        }

        public string Path { get; }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("HOME", previous);
        }
    }
}
