/// <summary>
/// Single-method contract: implementers do their work in processMe and return an integer.
/// </summary>
public interface IProcessable
{
    int processMe();
}
