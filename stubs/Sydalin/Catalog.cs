// Stand-in for the catalogue store and its migration, which are not rebuilt here: there is no
// catalogue to migrate or open, so the store only creates its managers.
using System.Threading.Tasks;
using Common.Infrastructure.DataModels.Migration;
using Sydalin.DAM.Core.Interfaces;

namespace Common.Infrastructure.DataModels.Migration
{
    /// <summary>
    /// The outcome of the catalogue migration, handed on to the main window.
    /// </summary>
    public class MigrationResult
    {
    }
}

namespace Common.Infrastructure.Interfaces.Migration
{
    public interface IMigrator
    {
        Task<MigrationResult> MigrateInitialCatalogAsync();
    }

    public class Migrator : IMigrator
    {
        public Task<MigrationResult> MigrateInitialCatalogAsync()
        {
            return Task.FromResult(new MigrationResult());
        }
    }
}

namespace Sydalin.DAM.Core.Interfaces
{
    /// <summary>
    /// Gives the store the path of the catalogue to open.
    /// </summary>
    public interface ICatalogPathCreator
    {
    }
}

namespace Sydalin.DAM.Core.Containers
{
    public class DAMContainer
    {
        public BlackListManager BlackListManager { get; private set; }

        public Task InitManagersAsync(ICatalogPathCreator pathCreator)
        {
            BlackListManager = new BlackListManager();
            return Task.CompletedTask;
        }
    }

    public class BlackListManager
    {
        /// <summary>
        /// The stand-in store keeps no blacklist, so there is no hash to save.
        /// </summary>
        public void SaveHash()
        {
        }
    }
}
