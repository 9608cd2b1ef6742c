/*
 * Init completes at once without doing any work when awaited.
 */
using System.Threading.Tasks;

namespace SELTEVO.MobileApps.Services
{
    public class Initializer
    {
        public async Task Init()
        {
        }
    }
}
