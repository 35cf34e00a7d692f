/*
 * Position store kept apart per device number: every call names the device, and a read returns
 * that device's points between two times.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.IndividualCombat.Records;

public interface IIndividualCombatPositionRepository : IRepository
{
    Task<List<IndividualCombatPosition>> GetListAsync(string deviceNo, DateTime startTime, DateTime endTime);
    Task<IndividualCombatPosition> InsertAsync(string deviceNo, IndividualCombatPosition entity);
}
