using System;
using System.IO;
using Xunit;

// TournamentsDAL keeps one static DataSet and writes its files in the current directory.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TournamentMaker.Tests
{
    /// <summary>
    /// Runs each test in a fresh temporary working directory.
    /// </summary>
    public abstract class WorkingDirectory : IDisposable
    {
        private readonly string _previous = Directory.GetCurrentDirectory();
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        protected WorkingDirectory()
        {
            Directory.CreateDirectory(_folder);
            Directory.SetCurrentDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(_previous);
            Directory.Delete(_folder, true);
        }
    }
}
