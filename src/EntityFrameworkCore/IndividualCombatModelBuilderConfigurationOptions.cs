/*
 * Holds the table prefix and schema used when mapping the module's entities. The defaults are an
 * empty prefix and a null schema, which leaves the provider's default schema in use.
 */
using Volo.Abp.EntityFrameworkCore.Modeling;

namespace Zalvotia.Ics.IndividualCombat.EntityFrameworkCore
{
    public class IndividualCombatModelBuilderConfigurationOptions : AbpModelBuilderConfigurationOptions
    {
        public IndividualCombatModelBuilderConfigurationOptions(
            string tablePrefix = "",
            string schema = null)
            : base(
                tablePrefix,
                schema)
        {
        }
    }
}
