/*
 * Repository for records keyed by Guid; it adds no members.
 */
using System;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.IndividualCombat.Records;

public interface IIndividualCombatRecordRepository : IRepository<IndividualCombatRecord, Guid>
{
}
