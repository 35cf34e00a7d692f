/*
 * Repository for accounts keyed by Guid; it adds no members.
 */
using System;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.IndividualCombat.Accounts;

public interface IIndividualCombatAccountRepository : IRepository<IndividualCombatAccount, Guid>
{
}
