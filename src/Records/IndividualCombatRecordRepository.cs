/*
 * Provides the EF Core repository for IndividualCombatRecord entities through ABP's generic
 * repository on IIndividualCombatDbContext. WithDetailsAsync passes the base queryable through
 * IncludeDetails, which returns it unchanged in both branches.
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

namespace Zalvotia.Ics.IndividualCombat.Records
{
    public static class IndividualCombatRecordEfCoreQueryableExtensions
    {
        public static IQueryable<IndividualCombatRecord> IncludeDetails(this IQueryable<IndividualCombatRecord> queryable, bool include = true)
        {
            if (!include)
            {
                return queryable;
            }

            return queryable;
        }
    }
    public class IndividualCombatRecordRepository : EfCoreRepository<IIndividualCombatDbContext, IndividualCombatRecord, Guid>, IIndividualCombatRecordRepository
    {
        
        public IndividualCombatRecordRepository(IDbContextProvider<IIndividualCombatDbContext> dbContextProvider)
            : base(dbContextProvider)
        {

        }

        public override async Task<IQueryable<IndividualCombatRecord>> WithDetailsAsync()
        {
            // IncludeDetails adds no Include calls, so this returns the same query as
            // GetQueryableAsync and loads nothing extra.
            return (await GetQueryableAsync()).IncludeDetails();
        }
    }
}
