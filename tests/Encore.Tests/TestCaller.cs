using System;
using System.Security.Principal;
using System.Threading;
using Encore.DataContainers.Security;
using Xunit;

// The tests share one SQLite file; they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Encore.Tests
{
    /// <summary>
    /// Plays the caller's part: signs a user of a new company in on the current thread, so that every test
    /// works on its own company in the shared database.
    /// </summary>
    internal static class TestCaller
    {
        /// <summary>
        /// A random start, a multiple of 1000, lets separate runs against the same file use
        /// different company ids; 199999000 stays within int.
        /// </summary>
        private static int _lastCompanyId = new Random().Next(1, 200000) * 1000;

        public static EncoreIdentity SignIn()
        {
            // Increments atomically, so each sign-in gets a new company id.
            EncoreIdentity identity = new EncoreIdentity("importer", Interlocked.Increment(ref _lastCompanyId));
            Thread.CurrentPrincipal = new GenericPrincipal(identity, new string[0]);
            return identity;
        }
    }
}
