/*
 * The application's single asynchronous run; Program returns its integer result as the exit code.
 */
using System.Threading;
using System.Threading.Tasks;

namespace ManicTime.Client.Win.Migrator
{
    public interface IApplicationController
    {
        Task<int> RunAsync(CancellationToken cancellationToken);
    }
}
