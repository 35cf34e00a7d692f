/*
 * Account aggregate root that holds only a Guid key given by the caller.
 */
using System;
using Volo.Abp.Domain.Entities;

namespace Zalvotia.Ics.IndividualCombat.Accounts;

public class IndividualCombatAccount : AggregateRoot<Guid>
{
    protected IndividualCombatAccount()
    {
    }

    public IndividualCombatAccount(Guid id)
        : base(id)
    {
    }
}
