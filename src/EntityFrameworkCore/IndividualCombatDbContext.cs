/*
 * Implements the context on ABP's AbpDbContext, exposing the account and record tables and reading
 * the connection string named IndividualCombat.
 */
using Zalvotia.Ics.IndividualCombat.Accounts;
using Zalvotia.Ics.IndividualCombat.Records;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Data;
using Volo.Abp.EntityFrameworkCore;

namespace Zalvotia.Ics.IndividualCombat.EntityFrameworkCore;

[ConnectionStringName("IndividualCombat")]
public class IndividualCombatDbContext : AbpDbContext<IndividualCombatDbContext>, IIndividualCombatDbContext
{
    /* Add DbSet properties for your Aggregate Roots / Entities here. */
    public DbSet<IndividualCombatAccount> IndividualCombatAccounts { get; set; }
    public DbSet<IndividualCombatRecord> IndividualCombatRecords { get; set; }

    public IndividualCombatDbContext(DbContextOptions<IndividualCombatDbContext> options)
        : base(options)
    {

    }

    protected override void OnModelCreating(ModelBuilder builder)
    {
        // The base call runs first so that ABP's own model setup is in place before the module's
        // table mappings. No options action is passed, so the prefix and schema come from
        // IndividualCombatDbProperties.
        base.OnModelCreating(builder);
        builder.ConfigureIndividualCombat();
    }
}
