/// <summary>
/// any takes 0, r2 to rA take 1 to 13, length equals 14.
/// </summary>
public enum ECardRank
{
    any,
    r2, r3, r4, r5, r6, r7, r8, r9, r10, rJ, rQ, rK, rA,
    length
}
