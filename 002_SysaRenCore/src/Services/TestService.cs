/*
 * Reports whether every test linked to a candidate id has ended, through one lazily created shared
 * instance.
 */
using System;
using System.Threading.Tasks;
using System.Linq;

namespace SysaRen.Core.Services
{
    public class TestService
    {
        private static TestService instance;
        public static TestService Instance { get { return instance ?? (instance = new TestService()); } }
        private TestService() { }

        public async Task<bool> Get_AllTest_IsCompleted(int id)
        {
            var alltests = await App.Database.Get_AssocCandidateEpreuveFromIdCandidateAsync(id);
            // A null or empty result counts as completed, so a candidate with no tests returns
            // true.
            if (alltests == null) return true;
            if (alltests.Count() == 0) return true;
            foreach (var test in alltests)
            {
                // Null entries are skipped, not treated as unfinished.
                if (test == null) continue;
                if (!test.EpreuveEnded) return false; // test pas fini
            }
            return true; // tous les test sont fini
        }
    }

}
