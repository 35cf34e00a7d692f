/*
 * Module-wide table prefix and schema: an empty prefix and no schema by default.
 */
namespace Zalvotia.Ics.IndividualCombat;

public static class IndividualCombatDbProperties
{
    public static string DbTablePrefix { get; set; } = "";

    public static string DbSchema { get; set; } = null;
}
