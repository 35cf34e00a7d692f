/*
 * Starts the module as a host application once for the class through ApplicationFixture, then
 * checks the repositories against the database. Account and record tests count only the Guids they
 * just inserted, so other rows don't matter. Each position test takes a fresh device number, so it
 * works on a table of its own, with rows whose id and time are the same whole second near Now.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using MySqlConnector;
using Volo.Abp;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Modularity;
using Xunit;
using Zalvotia.Ics.IndividualCombat.Accounts;
using Zalvotia.Ics.IndividualCombat.EntityFrameworkCore;
using Zalvotia.Ics.IndividualCombat.Records;

namespace Zalvotia.Ics.IndividualCombat.Tests;

[DependsOn(typeof(IndividualCombatEntityFrameworkCoreModule))]
public class TestHostModule : AbpModule
{
}

// Starts the module as a host application does, once for all tests, and creates the schema.
public class ApplicationFixture : IAsyncLifetime
{
    /// <summary>
    /// InitializeAsync sets this, and xUnit runs it before building the test class, so the test
    /// constructor can read it.
    /// </summary>
    public IServiceProvider Services { get; private set; }

    private IAbpApplicationWithInternalServiceProvider _application;

    public async Task InitializeAsync()
    {
        _application = await AbpApplicationFactory.CreateAsync<TestHostModule>();
        await _application.InitializeAsync();
        Services = _application.ServiceProvider;
        // Schema creation does nothing once the database already holds tables, so data from
        // earlier runs stays.
        await Services.GetRequiredService<IndividualCombatDbContext>().Database.EnsureCreatedAsync();
    }

    public Task DisposeAsync()
    {
        _application.Dispose();
        return Task.CompletedTask;
    }
}

public class IndividualCombatTests : IClassFixture<ApplicationFixture>
{
    /// <summary>
    /// The field is static, so it is read once and shared by every test; device numbers and Guids,
    /// not times, keep the tests apart.
    /// </summary>
    private static readonly int Now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

    private readonly IIndividualCombatPositionRepository _positions;
    private readonly IServiceProvider _services;

    public IndividualCombatTests(ApplicationFixture fixture)
    {
        _services = fixture.Services;
        _positions = _services.GetRequiredService<IIndividualCombatPositionRepository>();
    }

    private static string NewDevice()
    {
        // The N format gives 32 hex digits with no hyphens, so each device number is T followed by
        // them.
        return "T" + Guid.NewGuid().ToString("N");
    }

    private static DateTime At(int seconds)
    {
        return DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime;
    }

    private static IndividualCombatPosition Position(int id, double lng, double lat)
    {
        // RecordTime is the id read as Unix seconds, so id Now + 3 gets the time At(Now + 3).
        return new IndividualCombatPosition { Id = id, Lng = lng, Lat = lat, RecordTime = At(id) };
    }

    /// <summary>
    /// Counts only the two Guids just inserted, so the answer is 2 when both inserts were saved,
    /// whatever else the table holds.
    /// </summary>
    private static async Task<int> InsertTwoAndCountAsync<TEntity>(IRepository<TEntity, Guid> repository, Func<Guid, TEntity> create)
        where TEntity : AggregateRoot<Guid>
    {
        var ids = new List<Guid> { Guid.NewGuid(), Guid.NewGuid() };
        foreach (var id in ids)
        {
            await repository.InsertAsync(create(id));
        }
        // CountAsync runs in the database, with the Contains filter sent as a list of the two ids.
        return await (await repository.WithDetailsAsync()).CountAsync(e => ids.Contains(e.Id));
    }

    [Fact]
    public async Task Accounts_are_stored_and_read_back_with_details()
    {
        var repository = _services.GetRequiredService<IIndividualCombatAccountRepository>();
        Assert.Equal(2, await InsertTwoAndCountAsync(repository, id => new IndividualCombatAccount(id)));
    }

    [Fact]
    public async Task Records_are_stored_and_read_back_with_details()
    {
        var repository = _services.GetRequiredService<IIndividualCombatRecordRepository>();
        Assert.Equal(2, await InsertTwoAndCountAsync(repository, id => new IndividualCombatRecord(id)));
    }

    [Fact]
    public async Task First_position_of_a_device_creates_its_table()
    {
        var device = NewDevice();

        await _positions.InsertAsync(device, Position(Now, 116.4, 39.9));

        var position = Assert.Single(await _positions.GetListAsync(device, At(Now), At(Now + 1)));
        Assert.Equal((116.4, 39.9, At(Now)), (position.Lng, position.Lat, position.RecordTime));
    }

    /// <summary>
    /// Hands out the same context on each call, where the registered provider gives a new one, so
    /// the test's reads and insert share one connection.
    /// </summary>
    private class SharedContextProvider : IDbContextProvider<IndividualCombatDbContext>
    {
        public IndividualCombatDbContext Context { get; init; }

        public Task<IndividualCombatDbContext> GetDbContextAsync() => Task.FromResult(Context);
    }

    [Fact]
    public async Task Track_leaves_the_connection_of_a_shared_context_open_to_later_inserts()
    {
        var device = NewDevice();
        var repository = new IndividualCombatPositionRepository(
            new SharedContextProvider { Context = _services.GetRequiredService<IndividualCombatDbContext>() });

        // The first read comes before the device has a table; the insert and read that follow must
        // still work on the same shared connection.
        await repository.GetListAsync(device, At(Now), At(Now + 1));
        await repository.InsertAsync(device, Position(Now, 1, 1));

        Assert.Single(await repository.GetListAsync(device, At(Now), At(Now + 1)));
    }

    [Fact]
    public async Task Track_keeps_the_span_in_order_and_leaves_out_bad_and_repeated_points()
    {
        var device = NewDevice();
        // Rows go in newest first, so the ascending ids expected below come from the read's order,
        // not from insertion order.
        var rows = new[]
        {
            Position(Now + 6, 50, 50),               // at the end: out
            Position(Now + 5, 10.000012, 20.00002),  // moves in Lat only: kept
            Position(Now + 4, 10.000012, 0),         // Lat of 0: out
            Position(Now + 3, 10.000012, 20),        // moves in Lng only from the last kept point: kept
            Position(Now + 2, 0, 20),                // Lng of 0: out
            Position(Now + 1, 10.000008, 20.000008), // within 0.00001 of the last kept point: out
            Position(Now, 10, 20),                   // at the start: kept
            Position(Now - 1, 1, 1),                 // before the start: out
        };
        foreach (var row in rows)
        {
            await _positions.InsertAsync(device, row);
        }

        var track = await _positions.GetListAsync(device, At(Now), At(Now + 6));

        // Now and Now + 6 are both bounds, yet only Now is kept: a span includes its start and
        // leaves out its end.
        Assert.Equal(new[] { Now, Now + 3, Now + 5 }, track.Select(p => p.Id));
    }

    [Fact]
    public async Task Track_of_a_device_without_a_table_is_empty()
    {
        // A device whose table was never created reads as an empty list rather than an error.
        Assert.Empty(await _positions.GetListAsync(NewDevice(), At(Now - 100), At(Now + 100)));
    }

    [Fact]
    public async Task Repeated_id_throws_the_inserts_own_error()
    {
        var device = NewDevice();
        await _positions.InsertAsync(device, Position(Now, 1, 1));

        // Two rows with id Now in one device's table clash on the key, and the caller gets the
        // MySqlException itself, not wrapped.
        var error = await Assert.ThrowsAsync<MySqlException>(() => _positions.InsertAsync(device, Position(Now, 2, 2)));

        Assert.Equal(MySqlErrorCode.DuplicateKeyEntry, error.ErrorCode);
    }

    [Fact]
    public async Task Device_number_with_a_backtick_gets_its_own_table()
    {
        var device = NewDevice();
        // The two device numbers differ only by the backtick; the empty second read shows the
        // backtick stays in the first one's table name instead of being dropped.
        await _positions.InsertAsync(device + "`x", Position(Now, 1, 1));

        Assert.Single(await _positions.GetListAsync(device + "`x", At(Now), At(Now + 1)));
        Assert.Empty(await _positions.GetListAsync(device + "x", At(Now), At(Now + 1)));
    }

    [Fact]
    public void Table_names_take_the_default_or_the_given_prefix()
    {
        // The context from the service provider is built with no prefix, so the table names are
        // the bare set names.
        var model = _services.GetRequiredService<IndividualCombatDbContext>().Model;
        Assert.Equal("IndividualCombatAccounts", model.FindEntityType(typeof(IndividualCombatAccount)).GetTableName());
        Assert.Equal("IndividualCombatRecords", model.FindEntityType(typeof(IndividualCombatRecord)).GetTableName());

        // A bare model builder takes the module's mapping with the prefix Ics, so the account
        // table becomes Ics plus IndividualCombatAccounts.
        var builder = new ModelBuilder();
        builder.ConfigureIndividualCombat(options => options.TablePrefix = "Ics");

        Assert.Equal("IcsIndividualCombatAccounts", builder.Model.FindEntityType(typeof(IndividualCombatAccount)).GetTableName());
    }
}
