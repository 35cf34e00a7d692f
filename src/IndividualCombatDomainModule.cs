/*
 * Domain-layer module that declares no dependencies and configures no services.
 */
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.IndividualCombat;

public class IndividualCombatDomainModule : AbpModule
{
}
