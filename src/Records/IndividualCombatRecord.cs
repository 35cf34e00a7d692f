/*
 * Record aggregate root that holds only a Guid key given by the caller.
 */
using System;
using Volo.Abp.Domain.Entities;

namespace Zalvotia.Ics.IndividualCombat.Records;

public class IndividualCombatRecord : AggregateRoot<Guid>
{
    protected IndividualCombatRecord()
    {
    }

    public IndividualCombatRecord(Guid id)
        : base(id)
    {
    }
}
