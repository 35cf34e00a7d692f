/*
 * Declares the context contract for the two entity sets, so repositories can resolve their
 * DbContext through this interface. The attribute binds it to the connection string named
 * IndividualCombat.
 */
using Zalvotia.Ics.IndividualCombat.Accounts;
using Zalvotia.Ics.IndividualCombat.Records;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Data;
using Volo.Abp.EntityFrameworkCore;

namespace Zalvotia.Ics.IndividualCombat.EntityFrameworkCore;

[ConnectionStringName("IndividualCombat")]
public interface IIndividualCombatDbContext : IEfCoreDbContext
{
    DbSet<IndividualCombatAccount> IndividualCombatAccounts { get; set; }
    DbSet<IndividualCombatRecord> IndividualCombatRecords { get; set; }
}
