// Stand-in for ABP's Volo.Abp.Dapper package, which NuGet does not serve here: a repository that
// hands Dapper the connection and transaction of an EF Core context.
using System.Data;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Volo.Abp.EntityFrameworkCore;

namespace Volo.Abp.Domain.Repositories.Dapper
{
    public class DapperRepository<TDbContext>
        where TDbContext : IEfCoreDbContext
    {
        protected IDbContextProvider<TDbContext> DbContextProvider { get; }

        public DapperRepository(IDbContextProvider<TDbContext> dbContextProvider)
        {
            DbContextProvider = dbContextProvider;
        }

        public async Task<IDbConnection> GetDbConnectionAsync()
        {
            return (await DbContextProvider.GetDbContextAsync()).Database.GetDbConnection();
        }

        public async Task<IDbTransaction> GetDbTransactionAsync()
        {
            return (await DbContextProvider.GetDbContextAsync()).Database.CurrentTransaction?.GetDbTransaction();
        }
    }
}
