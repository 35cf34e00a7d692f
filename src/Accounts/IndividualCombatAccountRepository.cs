/*
 * Provides the EF Core repository for IndividualCombatAccount entities, built on ABP's generic
 * repository over the IIndividualCombatDbContext interface. WithDetailsAsync passes the base
 * queryable through IncludeDetails. IncludeDetails returns the queryable unchanged in both
 * branches, so detail queries match plain ones.
 */
using Zalvotia.Ics.IndividualCombat.EntityFrameworkCore;
using System;
using System.Threading.Tasks;
using Volo.Abp.Data;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Zalvotia.Ics.IndividualCombat.Accounts
{
    public static class IndividualCombatAccountEfCoreQueryableExtensions
    {
        /// <summary>
        /// Passing include as false skips detail loading. Either way, no Include calls are added
        /// and the same queryable is returned.
        /// </summary>
        public static IQueryable<IndividualCombatAccount> IncludeDetails(this IQueryable<IndividualCombatAccount> queryable, bool include = true)
        {
            if (!include)
            {
                return queryable;
            }

            return queryable;
        }
    }
    public class IndividualCombatAccountRepository : EfCoreRepository<IIndividualCombatDbContext, IndividualCombatAccount, Guid>, IIndividualCombatAccountRepository
    {
        
        public IndividualCombatAccountRepository(IDbContextProvider<IIndividualCombatDbContext> dbContextProvider)
            : base(dbContextProvider)
        {

        }

        public override async Task<IQueryable<IndividualCombatAccount>> WithDetailsAsync()
        {
            return (await GetQueryableAsync()).IncludeDetails();
        }
    }
}
