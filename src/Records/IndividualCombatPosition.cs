using System;

namespace Zalvotia.Ics.IndividualCombat.Records;

/// <summary>
/// One row of a device's position table; Id is the Unix time in seconds.
/// </summary>
public class IndividualCombatPosition
{
    public int Id { get; set; }
    public double Lng { get; set; }
    public double Lat { get; set; }
    public DateTime RecordTime { get; set; }
}
