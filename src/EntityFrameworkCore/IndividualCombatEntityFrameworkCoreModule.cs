/*
 * Registers the module's context with ABP and binds the account and record entities to their
 * custom repositories. Resolving either entity's repository therefore yields these classes instead
 * of ABP's defaults.
 */
using Zalvotia.Ics.IndividualCombat.Accounts;
using Zalvotia.Ics.IndividualCombat.Records;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Modularity;
using Volo.Abp.EntityFrameworkCore;

namespace Zalvotia.Ics.IndividualCombat.EntityFrameworkCore;

[DependsOn(typeof(IndividualCombatDomainModule), typeof(AbpEntityFrameworkCoreModule))]
public class IndividualCombatEntityFrameworkCoreModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddAbpDbContext<IndividualCombatDbContext>(options =>
        {
            options.AddRepository<IndividualCombatAccount, IndividualCombatAccountRepository>();
            options.AddRepository<IndividualCombatRecord, IndividualCombatRecordRepository>();
        });
    }
}
