/*
 * Runs the module as a host application from the command line. It starts an ABP application on the
 * data layer's module, creates the schema, adds one account and one record, and prints how many of
 * each the tables hold. It then stores each point argument as a position of the device named by
 * the first argument, and reads the span back as a track. Ids and times are whole seconds counting
 * up from now, so the n-th point gets now plus n.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Modularity;
using Zalvotia.Ics.IndividualCombat.Accounts;
using Zalvotia.Ics.IndividualCombat.EntityFrameworkCore;
using Zalvotia.Ics.IndividualCombat.Records;

namespace Zalvotia.Ics.IndividualCombat.Example;

/// <summary>
/// Plays the host application: its module depends on the data layer's module and adds nothing.
/// </summary>
[DependsOn(typeof(IndividualCombatEntityFrameworkCoreModule))]
public class ExampleHostModule : AbpModule
{
}

public static class Program
{
    /// <summary>
    /// Usage: dotnet run -- DEVICENO lng,lat [lng,lat ...]
    /// </summary>
    public static async Task Main(string[] args)
    {
        using var application = await AbpApplicationFactory.CreateAsync<ExampleHostModule>();
        await application.InitializeAsync();
        var services = application.ServiceProvider;
        // The host owns the schema.
        await services.GetRequiredService<IndividualCombatDbContext>().Database.EnsureCreatedAsync();

        var accounts = services.GetRequiredService<IIndividualCombatAccountRepository>();
        await accounts.InsertAsync(new IndividualCombatAccount(Guid.NewGuid()));
        // The count runs over the whole table, so it also includes rows left by earlier runs,
        // because schema creation keeps existing data.
        Console.WriteLine("Accounts: " + (await accounts.WithDetailsAsync()).Count());
        var records = services.GetRequiredService<IIndividualCombatRecordRepository>();
        await records.InsertAsync(new IndividualCombatRecord(Guid.NewGuid()));
        Console.WriteLine("Records: " + (await records.WithDetailsAsync()).Count());

        var positions = services.GetRequiredService<IIndividualCombatPositionRepository>();
        // Example: with now = 1000 and the arguments D7 1.5,2 3,4, the two points get ids and
        // times 1001 and 1002.
        var now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        for (var i = 1; i < args.Length; i++)
        {
            // Parsing with the invariant culture makes the decimal separator a dot on any locale;
            // parts after the second are ignored.
            var lngLat = args[i].Split(',');
            await positions.InsertAsync(args[0], new IndividualCombatPosition
            {
                Id = now + i,
                Lng = double.Parse(lngLat[0], CultureInfo.InvariantCulture),
                Lat = double.Parse(lngLat[1], CultureInfo.InvariantCulture),
                RecordTime = DateTimeOffset.FromUnixTimeSeconds(now + i).UtcDateTime
            });
        }

        // The span runs from the first point's time to one second past the last one (1001 to 1003
        // above), because a point exactly at the end time is left out of a track.
        var track = await positions.GetListAsync(args[0],
            DateTimeOffset.FromUnixTimeSeconds(now + 1).UtcDateTime,
            DateTimeOffset.FromUnixTimeSeconds(now + args.Length).UtcDateTime);
        // Points with a coordinate of 0, or within 0.00001 of the last kept point, are left out,
        // so fewer lines than points can print.
        foreach (var position in track)
        {
            Console.WriteLine(FormattableString.Invariant($"{position.Id} {position.Lng} {position.Lat} {position.RecordTime:yyyy-MM-dd HH:mm:ss}"));
        }
    }
}
