/*
 * Maps the module's two entities to tables when the EF Core model is built. The prefix and schema
 * start from IndividualCombatDbProperties and may be changed by an optional callback. Only after
 * that are both entities mapped using ABP's conventions.
 */
using Zalvotia.Ics.IndividualCombat.Accounts;
using Zalvotia.Ics.IndividualCombat.Records;
using System;
using Volo.Abp.EntityFrameworkCore.Modeling;
using Microsoft.EntityFrameworkCore;
using Volo.Abp;

namespace Zalvotia.Ics.IndividualCombat.EntityFrameworkCore
{
    public static class IndividualCombatDbContextModelCreatingExtensions
    {
        public static void ConfigureIndividualCombat(
        this ModelBuilder builder,
        Action<IndividualCombatModelBuilderConfigurationOptions> optionsAction = null)
        {
            // ABP's Check.NotNull throws ArgumentNullException for a null builder before any
            // options are created.
            Check.NotNull(builder, nameof(builder));

            var options = new IndividualCombatModelBuilderConfigurationOptions(
                IndividualCombatDbProperties.DbTablePrefix,
                IndividualCombatDbProperties.DbSchema
            );

            // This runs before the mappings below so that an overridden prefix or schema reaches
            // both table names. With a prefix of X_, the accounts table becomes
            // X_IndividualCombatAccounts.
            optionsAction?.Invoke(options);

            builder.Entity<IndividualCombatAccount>(b =>
            {
                b.ToTable(options.TablePrefix + "IndividualCombatAccounts", options.Schema);
                b.ConfigureByConvention();
            });
            builder.Entity<IndividualCombatRecord>(b =>
            {
                b.ToTable(options.TablePrefix + "IndividualCombatRecords", options.Schema);
                b.ConfigureByConvention();
            });
        }
    }
}
