/*
 * Reads and writes device positions with Dapper on the module context's connection, using one
 * table per device named from its device number. GetListAsync loads a time window and drops points
 * that barely moved from the last kept one. InsertAsync writes inside the context's transaction.
 * When that insert fails, it creates the device table and retries.
 */
using Dapper;
using Zalvotia.Ics.IndividualCombat.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.Dapper;
using Volo.Abp.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.IndividualCombat.Records;
public class IndividualCombatPositionRepository : DapperRepository<IndividualCombatDbContext>, IIndividualCombatPositionRepository
{
    public bool? IsChangeTrackingEnabled => null;

    public IndividualCombatPositionRepository(IDbContextProvider<IndividualCombatDbContext> dbContextProvider)
        : base(dbContextProvider)
    {
    }

    /// <summary>
    /// Examples: device A1 gives p_A1, a`b gives p_a``b, and null gives p_. Doubling the backticks
    /// keeps them inside the backtick-quoted name in the SQL.
    /// </summary>
    private string GetTableName(string deviceNo)
    {
        return "p_" + (deviceNo ?? string.Empty).Replace("`", "``");
    }
    public virtual async Task<List<IndividualCombatPosition>> GetListAsync(string deviceNo, DateTime startTime, DateTime endTime)
    {
        List<IndividualCombatPosition> positions = new List<IndividualCombatPosition>();
        try
		{
            var tableName = GetTableName(deviceNo);
            // Id holds Unix seconds, so the window includes Start and excludes End. Rows with a
            // Lng or Lat of zero or below are left out.
            var sql = "select * from `" + tableName + "` where `Id`>=@Start and `Id`<@End and `Lng`>0 and `Lat`>0 order by `Id`";
            // The connection belongs to the context, which may be shared, so it is not disposed here.
            var connection = await GetDbConnectionAsync();
            {
                // A DateTimeOffset built from a DateTime uses the local offset unless the Kind is
                // Utc, so the bounds depend on how the caller created the times.
                var list = await connection.QueryAsync<IndividualCombatPosition>(sql, new { Start = new DateTimeOffset(startTime).ToUnixTimeSeconds(), End = new DateTimeOffset(endTime).ToUnixTimeSeconds() });
                if(list != null && list.Count() > 0)
				{
                    double lng = 0;
                    double lat = 0;
                    double tolerance = 0.00001;
                    foreach (var item in list)
					{
                        // Each row is compared with the last kept point, not the previous row.
                        // After 100.000001, 30.0 is kept, a row at 100.000005, 30.000002 differs
                        // by 0.000004 and 0.000002, so it is skipped.
                        if (Math.Abs(lng - item.Lng) < tolerance && Math.Abs(lat - item.Lat) < tolerance)
                        { }
                        else
						{
                            positions.Add(item);
                            lng = item.Lng;
                            lat = item.Lat;
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
          
        }
        // The list is empty when no rows match. On any exception, the positions gathered up to
        // that point are returned.
        return positions;
    }
    public virtual async Task<IndividualCombatPosition> InsertAsync(string deviceNo, IndividualCombatPosition entity)
    {
        IDbTransaction trans = await GetDbTransactionAsync();
        IDbConnection dbConnection = await GetDbConnectionAsync();
        string tableName = GetTableName(deviceNo);
        var insertSql = "INSERT INTO `" + tableName + @"`(Id,Lng,Lat,RecordTime) VALUES(@Id,@Lng,@Lat,@RecordTime)";
        try
		{
            await dbConnection.ExecuteAsync(insertSql, param: entity, transaction: trans);
        }
		catch (Exception ex)
		{
			try
			{
                string sql = "CREATE TABLE `" + tableName + @"` (
`Id` int(11) NOT NULL,
`Lng` double(10,6) NOT NULL,
`Lat` double(10,6) NOT NULL,
`RecordTime` datetime NOT NULL,
PRIMARY KEY (`Id`)
)";
                await dbConnection.ExecuteAsync(sql, param: null, transaction: trans);
                await dbConnection.ExecuteAsync(insertSql, param: entity, transaction: trans);
            }
			catch (Exception)
			{
                // If creating the table or the retried insert fails, the first insert's exception
                // is the one thrown.
                throw ex;
            }
        }
        return entity;
    }
}
